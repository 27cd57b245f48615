/*
 * Protobuf-net response pairing an ActionResult with income info and a City_info array of
 * BattleCityBaseValue.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityIncomeInfoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityIncomeInfoListValue List_vo;
	[ProtoMember(3)]
	public BattleCityBaseValue[] City_info;
}
