/*
 * Protobuf-net message for one team battle report, naming the attacking and defending families
 * along with the winner and the battle key.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamReportListValue {
	[ProtoMember(1)]
	public string Ak_family_huId;
	[ProtoMember(2)]
	public string Ak_family_name;
	[ProtoMember(3)]
	public string Df_family_huId;
	[ProtoMember(4)]
	public string Df_family_name;
	/// <summary>
	/// An int that is compared against the sides named above, which are Ak and Df.
	/// </summary>
	[ProtoMember(5)]
	public int Win_side;
	[ProtoMember(6)]
	public string Battle_key;
}
