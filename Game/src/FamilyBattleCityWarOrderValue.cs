/*
 * Protobuf-net response pairing an ActionResult with a BattleCityWarOrderListValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityWarOrderValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityWarOrderListValue List_vo;
}
