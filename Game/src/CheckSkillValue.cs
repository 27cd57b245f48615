/*
 * Protobuf message for one skill: id, level, a repeated int array of rates, and a round count.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class CheckSkillValue
{
	[ProtoMember (1)]
	public int skill_id;
	
	[ProtoMember (2)]
	public int skill_lv;
	
	[ProtoMember (3)]
	public int[] skill_rate;
	
	[ProtoMember (4)]
	public int skill_round;
}
