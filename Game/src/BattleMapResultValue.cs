/*
 * Protobuf-net message with a battle's key and type, win and quick integers, reward and extra
 * reward lists, hero updates, losses and kill_hp.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BattleMapResultValue {
	[ProtoMember (1)]
	public string battle_key;
	[ProtoMember (2)]
	public string battle_type;
	[ProtoMember (3)]
	public CommonRewardValue[] rewardinfo;
	[ProtoMember (4)]
	public int win;
	[ProtoMember (5)]
	public int quick;
	[ProtoMember (6)]
	public CommonRewardValue[] extrewardinfo;
	[ProtoMember (7)]
	public MapHeroValue[] herolist;
	[ProtoMember (8)]
	public BattleLoseArmyValue losearmy;
	[ProtoMember (9)]
	public int kill_hp;
}
