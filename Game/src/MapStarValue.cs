/*
 * Protobuf-net reply with an ActionResult and an array of CommonRewardValue awards.
 */
using ProtoBuf;

[ProtoContract]
public class MapStarValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public CommonRewardValue[] awardList;
}
