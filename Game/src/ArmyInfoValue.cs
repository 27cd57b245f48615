/*
 * Protobuf-net message describing one unit in a battle army: its hero id, level and quality,
 * position, current and maximum hp, skill info and talent ids.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ArmyInfoValue {
	[ProtoMember (1)]
	public int tid;
	[ProtoMember (2)]
	public int heroId;
	[ProtoMember (3)]
	public int hero_lv;
	[ProtoMember (4)]
	public int hero_quality;
	[ProtoMember (5)]
	public int pos;
	[ProtoMember (6)]
	public int hpCur;
	[ProtoMember (7)]
	public int hpMax;
	[ProtoMember (8)]
	public SkillIdInfoValue skillIdInfoVO;
	[ProtoMember (9)]
	public int[] talentId;
}
