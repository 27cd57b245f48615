/*
 * Protobuf-net message for one award row, with user id, nickname and number.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamAwardListValue {
	[ProtoMember(1)]
	public int userid;
	[ProtoMember(2)]
	public string Nickname;
	[ProtoMember(3)]
	public int Num;
}
