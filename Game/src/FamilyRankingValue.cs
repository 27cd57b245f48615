/*
 * Protobuf response wrapping an ActionResult and an array of RankingValue rows under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyRankingValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public RankingValue[] RankingList;
}
