/*
 * Protobuf-net message for an end-of-boss result, with the killer's name, a CommonRewardValue
 * array, order, damage and level.
 */
using ProtoBuf;

[ProtoContract]
public class BossEndRewardValue {
	[ProtoMember(1)]
	public string Kill_name;
	[ProtoMember(2)]
	public CommonRewardValue[] Reward;
	[ProtoMember(3)]
	public int Order_num;
	[ProtoMember(4)]
	public int Hurt_hp;
	[ProtoMember(5)]
	public int Level;
}
