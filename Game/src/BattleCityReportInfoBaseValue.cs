/*
 * Protobuf-net message for one fight in a city battle report, with both sides' level, nickname and
 * avatar, plus a winner and a battle key.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityReportInfoBaseValue {
	[ProtoMember(1)]
	public int AkLevel;
	[ProtoMember(2)]
	public string AkNickname;
	[ProtoMember(3)]
	public int DfLevel;
	[ProtoMember(4)]
	public string DfNickname;
	[ProtoMember(5)]
	public int WinSide;
	[ProtoMember(6)]
	public string BattleKey;
	/// <summary>
	/// The avatar ids are strings here, while other messages in this set carry AvatarID as an int.
	/// </summary>
	[ProtoMember(7)]
	public string AkAvatarID;
	[ProtoMember(8)]
	public string DfAvatarID;
}
