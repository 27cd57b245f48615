/*
 * Protobuf-net response pairing an ActionResult with a BattleCityReportInfoListValue report.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleCityReportInfoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleCityReportInfoListValue List_vo;
}
