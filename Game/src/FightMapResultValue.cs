/*
 * Protobuf-net battle result: key and type strings, reward and extra reward arrays, win and quick
 * integers, and captured heroes.
 */
using ProtoBuf;

[ProtoContract]
public class FightMapResultValue
{
	[ProtoMember(1)]
	public string battle_key; //战斗唯 一标示
	[ProtoMember(2)]
	public string battle_type; //战斗类型(相对于本项目而言)
	[ProtoMember(3)]
	public CommonRewardValue[] reward_info; //战利品列表
	[ProtoMember(4)]
	public int win;
	[ProtoMember(5)]
	public int quick;
	[ProtoMember(6)]
	public CommonRewardValue[] extreward_info;
	[ProtoMember(7)]
	public MapHeroValue[] hero_list;//被俘获的英雄
}
