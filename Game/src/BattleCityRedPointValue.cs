/*
 * Protobuf-net response that pairs an ActionResult with a BattleCityRedPointTwoValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityRedPointValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityRedPointTwoValue List_vo;
}
