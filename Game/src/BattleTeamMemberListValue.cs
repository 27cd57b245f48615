/*
 * Protobuf-net message for one team member, with user id, avatar, position, nickname and level.
 */
using ProtoBuf;

[ProtoContract]
public class BattleTeamMemberListValue {
	[ProtoMember(1)]
	public int User_id;
	[ProtoMember(2)]
	public int AvatarID;
	[ProtoMember(3)]
	public int Pos;
	[ProtoMember(4)]
	public string Nickname;
	[ProtoMember(5)]
	public int Level;
}
