/*
 * Protobuf-net message with a skill's id, level and round count, attached to each army unit.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class SkillIdInfoValue {
	[ProtoMember (1)]
	public int skill_id;
	[ProtoMember (2)]
	public int skill_lv;
	[ProtoMember (3)]
	public int skill_round;
}
