/*
 * Protobuf-net message for one boss damage ranking row, with player identity, family, order,
 * battle number, formation heroes and damage dealt.
 */
using ProtoBuf;

[ProtoContract]
public class BossTopListValue {
	[ProtoMember(1)]
	public int User_id;
	[ProtoMember(2)]
	public string Nickname;
	[ProtoMember(3)]
	public int Level;
	[ProtoMember(4)]
	public string Family_name;
	[ProtoMember(5)]
	public int Order_num;
	[ProtoMember(6)]
	public int Battle_num;
	[ProtoMember(7)]
	public HeroOnFormListValue[] Hero_list;
	[ProtoMember(8)]
	public int AvatarID;
	[ProtoMember(9)]
	public int Hurt_hp;
	[ProtoMember(10)]
	public string Huid;
}
