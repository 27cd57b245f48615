/*
 * Protobuf-net message for one step of a battle's course: the operating and target sides' server
 * and user ids, round, acting tid, skill and talent ids, action code, and the updates to each
 * side's units. Clone builds a deep copy, cloning each FightKillValue through
 * FightKillValue.Clone, so edits on the copy do not reach the received battle data.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class FightingCourseValue {
	[ProtoMember (1)]
	public string operServerid;
	[ProtoMember (2)]
	public string operId;
	[ProtoMember (3)]
	public string targetServerid;
	[ProtoMember (4)]
	public string targetId;
	[ProtoMember (5)]
	public int round;
	[ProtoMember (6)]
	public int operTidAct;
	[ProtoMember (7)]
	public int operSkillId;
	[ProtoMember (8)]
	public int operTalentId;
	[ProtoMember (9)]
	public int operSkillLittle;
	[ProtoMember (10)]
	public int operTalentLittle;
	[ProtoMember (11)]
	public int action;
	[ProtoMember (12)]
	public FightKillValue[] operKillerUpdate;
	[ProtoMember (13)]
	public FightKillValue[] targetKillerUpdate;
	
	/// <summary>
	/// Scalar and string fields are assigned directly; each update array gets a new array of the
	/// same length, so the copy never aliases the source's elements.
	/// </summary>
	public FightingCourseValue Clone(){
		FightingCourseValue v = new FightingCourseValue();
		v.operServerid = this.operServerid;
		v.operId = this.operId;
		v.targetServerid = this.targetServerid;
		v.targetId = this.targetId;
		v.round = this.round;
		v.operTidAct = this.operTidAct;
		v.operSkillId = this.operSkillId;
		v.operTalentId = this.operTalentId;
		v.operSkillLittle = this.operSkillLittle;
		v.operTalentLittle = this.operTalentLittle;
		v.action = this.action;
		// protobuf-net leaves an empty repeated field as null, so operKillerUpdate is copied only
		// when present; the same applies to targetKillerUpdate below.
		if(this.operKillerUpdate != null){
			v.operKillerUpdate = new FightKillValue[this.operKillerUpdate.Length];
			for(int i=0;i<v.operKillerUpdate.Length;i++){
				// Each element must be non-null because Clone is called on it; a source array of
				// length 0 yields an empty array, not null.
				v.operKillerUpdate[i]=this.operKillerUpdate[i].Clone();
			}
		}
		if(this.targetKillerUpdate != null){
			v.targetKillerUpdate = new FightKillValue[this.targetKillerUpdate.Length];
			for(int i=0;i<v.targetKillerUpdate.Length;i++){
				v.targetKillerUpdate[i]=this.targetKillerUpdate[i].Clone();
			}
		}
		return v;
	}
}
