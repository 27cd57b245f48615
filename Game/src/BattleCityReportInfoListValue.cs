/*
 * Protobuf-net message for a full city battle report that nests family names, fight lists and
 * applicant lists.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityReportInfoListValue {
	/// <summary>
	/// The three family fields are single nested messages, and any of them can be null when it is
	/// missing from the message.
	/// </summary>
	[ProtoMember(1)]
	public BattleCityFamilyInfoBaseValue WinList;
	[ProtoMember(2)]
	public BattleCityFamilyInfoBaseValue AkList;
	[ProtoMember(3)]
	public BattleCityFamilyInfoBaseValue DfList;
	/// <summary>
	/// FirstList and TwoList hold the per-fight rows as BattleCityReportInfoBaseValue entries;
	/// either one may be null when it has no rows.
	/// </summary>
	[ProtoMember(4)]
	public BattleCityReportInfoBaseValue[] FirstList;
	[ProtoMember(5)]
	public BattleCityReportInfoBaseValue[] TwoList;
	[ProtoMember(6)]
	public int AttAdd;
	/// <summary>
	/// The four lists from here down reuse BattleCityApplyInfoBaseValue, so each entry carries only
	/// Userid, Nickname and Level.
	/// </summary>
	[ProtoMember(7)]
	public BattleCityApplyInfoBaseValue[] AkMainList;
	[ProtoMember(8)]
	public BattleCityApplyInfoBaseValue[] AkFoodList;
	[ProtoMember(9)]
	public BattleCityApplyInfoBaseValue[] DfMainList;
	[ProtoMember(10)]
	public BattleCityApplyInfoBaseValue[] DfFoodList;
}
