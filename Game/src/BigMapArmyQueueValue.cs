/*
 * Protobuf-net message for one army movement on the big map: move type, start and end points with
 * their type and name, army size, start and end times, event id, carried gold, food, wood, iron
 * and silver, soldiers, hero, monster and resource ids, collection totals, user id and callback
 * time.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapArmyQueueValue {
	[ProtoMember (1)]
	public int move_type;
	[ProtoMember (2)]
	public int sx;
	[ProtoMember (3)]
	public int sy;
	[ProtoMember (4)]
	public int stype;
	[ProtoMember (5)]
	public string sname;
	[ProtoMember (6)]
	public int ex;
	[ProtoMember (7)]
	public int ey;
	[ProtoMember (8)]
	public int etype;
	[ProtoMember (9)]
	public string ename;
	[ProtoMember (10)]
	public int army_num;
	[ProtoMember (11)]
	public int stime;
	[ProtoMember (12)]
	public int etime;
	[ProtoMember (13)]
	public string eventid;
	[ProtoMember (14)]
	public int reduce_time;
	[ProtoMember (15)]
	public int gold;
	[ProtoMember (16)]
	public int food;
	[ProtoMember (17)]
	public int wood;
	[ProtoMember (18)]
	public int iron;
	[ProtoMember (19)]
	public int silver;
	[ProtoMember (20)]
	public BigMapSoldierInfoValue[] soldiers;
	/// <summary>
	/// hero arrives as one string, while soldiers is an array of separate entries.
	/// </summary>
	[ProtoMember (21)]
	public string hero;
	[ProtoMember (22)]
	public int monsterId;
	[ProtoMember (23)]
	public int res_id;
	[ProtoMember (24)]
	public int collectTotal;//采集总资源
	[ProtoMember (25)]
	public int resCurNum;//当前采集
	[ProtoMember (26)]
	public int userid;
	[ProtoMember (27)]
	public int callbackTime;
}
