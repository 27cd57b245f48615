/*
 * Protobuf response with an ActionResult, one TaskValue and an array of RankingValue rows.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyTaskValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public TaskValue Info;

	[ProtoMember(3)]
	public RankingValue[] RankInfo;
}
