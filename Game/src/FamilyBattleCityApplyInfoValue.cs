/*
 * Protobuf-net response pairing an ActionResult with a BattleCityApplyInfoListValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityApplyInfoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityApplyInfoListValue List_vo;
}
