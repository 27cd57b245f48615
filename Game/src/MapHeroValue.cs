/*
 * Protobuf-net entry for one hero after a map battle: id, current level and exp, gained exp, skill
 * level, skill exp and added skill exp.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class MapHeroValue {
	[ProtoMember (1)]
	public int hero_id;
	[ProtoMember (2)]
	public int cur_level;
	[ProtoMember (3)]
	public int cur_exp;
	[ProtoMember (4)]
	public int get_exp;
	[ProtoMember (5)]
	public int skill_lv;
	[ProtoMember (6)]
	public int skill_exp;
	[ProtoMember (7)]
	public int add_skill_exp;
}
