/*
 * Protobuf-net item entry whose twenty tags match ItemValue's tags 1 to 20 in number and type,
 * with tag 1 named id instead of tid, so those tags decode the same in either class. It has no
 * wash lists, client flags or copy methods.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class SettleItemValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public int user_id;
	[ProtoMember (3)]
	public int item_id;
	[ProtoMember (4)]
	public string item_name;
	[ProtoMember (5)]
	public int item_type;
	[ProtoMember (6)]
	public int resources_type;
	[ProtoMember (7)]
	public int place;
	[ProtoMember (8)]
	public int quality_id;
	[ProtoMember (9)]
	public int num;
	[ProtoMember (10)]
	public int hero_id;
	[ProtoMember (11)]
	public int equip_phy_att;
	[ProtoMember (12)]
	public int equip_phy_def;
	[ProtoMember (13)]
	public int equip_magic_att;
	[ProtoMember (14)]
	public int equip_magic_def;
	[ProtoMember (15)]
	public int equip_hp;
	[ProtoMember (16)]
	public int exp;
	[ProtoMember (17)]
	public int intensifyLv;
	[ProtoMember (18)]
	public int mtime;
	[ProtoMember (19)]
	public BasepropertyValue[] property;
	[ProtoMember (20)]
	public int cancel_bind_time;
}
