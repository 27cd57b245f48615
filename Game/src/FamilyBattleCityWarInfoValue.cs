/*
 * Protobuf-net response pairing an ActionResult with a BattleCityWarInfoListValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityWarInfoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityWarInfoListValue List_vo;
}
