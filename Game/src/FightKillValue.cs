/*
 * Protobuf-net message for one unit's update within a fight step: its server and user ids, tid,
 * several integer flags, a shown number, buff string, action, time and current hp.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class FightKillValue {
	[ProtoMember (1)]
	public string serverid;
	[ProtoMember (2)]
	public string userid;
	[ProtoMember (3)]
	public int tid;
	[ProtoMember (4)]
	public int isBao;
	[ProtoMember (5)]
	public int isFan;
	[ProtoMember (6)]
	public int isBi;
	[ProtoMember (7)]
	public int isDie;
	[ProtoMember (8)]
	public int showNum;
	[ProtoMember (9)]
	public string buff;
	[ProtoMember (10)]
	public int action;
	[ProtoMember (11)]
	public int currentTime;
	[ProtoMember (12)]
	public int currentHp;
	
	/// <summary>
	/// Copies all twelve serialized fields into a new instance; every field is a value type or an
	/// immutable string, so the copy shares nothing that can change.
	/// </summary>
	public FightKillValue Clone(){
		FightKillValue copy = new FightKillValue();
		copy.serverid = this.serverid;
		copy.userid = this.userid;
		copy.tid = this.tid;
		copy.isBao = this.isBao;
		copy.isFan = this.isFan;
		copy.isBi = this.isBi;
		copy.isDie = this.isDie;
		copy.showNum = this.showNum;
		copy.buff = this.buff;
		copy.action = this.action;
		copy.currentTime = this.currentTime;
		copy.currentHp = this.currentHp;
		return copy;
	}
}
