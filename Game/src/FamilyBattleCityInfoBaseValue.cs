/*
 * Protobuf-net response pairing an ActionResult with a BattleCityInfoBaseListValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityInfoBaseValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityInfoBaseListValue List_vo;
}
