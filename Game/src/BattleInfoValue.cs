/*
 * Protobuf-net message describing one battle: attacker and defender user info, both armies, the
 * ordered course of actions, an integer result code, the round count and the battle key.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BattleInfoValue {
	[ProtoMember (1)]
	public BattleUserInfoValue akObj;
	[ProtoMember (2)]
	public BattleUserInfoValue dfObj;
	[ProtoMember (3)]
	public ArmyInfoValue[] akArmy;
	[ProtoMember (4)]
	public ArmyInfoValue[] dfArmy;
	[ProtoMember (5)]
	public FightingCourseValue[] result;
	[ProtoMember (6)]
	public int btResult;
	[ProtoMember (7)]
	public int rounds;
	[ProtoMember (8)]
	public string battleKey;
}
