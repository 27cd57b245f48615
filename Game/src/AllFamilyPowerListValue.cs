/*
 * Protobuf-net message for one member row in a family power list, with nickname, place, avatar,
 * battle number and order.
 */
using ProtoBuf;

[ProtoContract]
public class AllFamilyPowerListValue {
	[ProtoMember(1)]
	public string nickname;
	[ProtoMember(2)]
	public int family_place;
	[ProtoMember(3)]
	public int user_id;
	[ProtoMember(4)]
	public int avatarID;
	[ProtoMember(5)]
	public int battle_num;
	[ProtoMember(6)]
	public int order_num;
}
