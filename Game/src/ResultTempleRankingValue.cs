/*
 * Protobuf response with an ActionResult, a RankingTempleValue array, and an integer and a string
 * under tags 3 and 4.
 */
using ProtoBuf;

[ProtoContract]
public class ResultTempleRankingValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public RankingTempleValue[] Temple_list;

	[ProtoMember(3)]
	public int Order;

	[ProtoMember(4)]
	public string City;
}
