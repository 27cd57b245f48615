/*
 * Protobuf response holding an ActionResult and five groups of BattleTeamReportListValue, tags 2–5
 * as arrays and tag 6 as a single object.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamReportValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public BattleTeamReportListValue[] Report_qualifiers;

	[ProtoMember(3)]
	public BattleTeamReportListValue[] Report_sixteen;

	[ProtoMember(4)]
	public BattleTeamReportListValue[] Report_eight;

	[ProtoMember(5)]
	public BattleTeamReportListValue[] Report_four;

	/// <summary>
	/// This is one object rather than an array like tags 2–5, so readers must not index or loop
	/// over it.
	/// </summary>
	[ProtoMember(6)]
	public BattleTeamReportListValue Report_two;
}
