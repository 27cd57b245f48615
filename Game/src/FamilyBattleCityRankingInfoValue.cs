/*
 * Protobuf-net response pairing an ActionResult with an array of BattleCityRankingInfoListValue
 * rows.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityRankingInfoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityRankingInfoListValue[] List_vo;
}
