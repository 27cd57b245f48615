/*
 * Protobuf-net message with one player's athletics record: ids, nickname, huid, family name and
 * picture, order number, and integer counters and timings for refreshes, weekly fights, fight
 * cooldown and successful fights.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public int user_id;
	[ProtoMember (3)]
	public string nickname;
	[ProtoMember (4)]
	public int order_num;
	[ProtoMember (5)]
	public int last_refeash_time;
	[ProtoMember (6)]
	public int week_count;
	[ProtoMember (7)]
	public int refeash_count;
	[ProtoMember (8)]
	public int pic;
	[ProtoMember (9)]
	public int fight_cd;
	[ProtoMember (10)]
	public int success_count;
	[ProtoMember (11)]
	public string huid;
	[ProtoMember (12)]
	public string family_name;
	[ProtoMember (13)]
	public int Btnum;
}
