/*
 * Protobuf-net message for one item owned by a user: ids, name, type, place, quality, count, bound
 * hero, equipment stats, exp, intensify level, base properties, bind time and two wash lists.
 * Three client-only flags ride along unserialized. copy overwrites this instance in place from
 * another item, and Clear zeroes a subset of fields along with the flags.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ItemValue {
	[ProtoMember (1)]
	public int tid;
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
	[ProtoMember (21)]
	public WashTempValue[] wash_add;
	[ProtoMember (22)]
	public WashTempValue[] wash_finall;
	/// <summary>
	/// These three flags have no ProtoMember attribute, so every freshly deserialized item starts
	/// with all of them false.
	/// </summary>
	public bool isSelect;   // 是否选中
	public bool isTemp;     // 是否洗练暂存区
	public bool isNew;      // 是否新装备
	
	/// <summary>
	/// Copies every field, flags included, from from; property, wash_add and wash_finall are array
	/// references, so both items then share the same arrays and an element change shows through
	/// both. A null from throws NullReferenceException.
	/// </summary>
	public void copy(ItemValue from){
		this.tid = from.tid;
		this.user_id = from.user_id;
		this.item_id = from.item_id;
		this.item_name = from.item_name;
		this.item_type = from.item_type;
		this.resources_type = from.resources_type;
		this.place = from.place;
		this.quality_id = from.quality_id;
		this.num = from.num;
		this.hero_id = from.hero_id;
		this.equip_phy_att = from.equip_phy_att;
		this.equip_phy_def = from.equip_phy_def;
		this.equip_magic_att = from.equip_magic_att;
		this.equip_magic_def = from.equip_magic_def;
		this.equip_hp = from.equip_hp;
		this.exp = from.exp;
		this.intensifyLv = from.intensifyLv;
		this.mtime = from.mtime;
		this.property = from.property;
		this.cancel_bind_time = from.cancel_bind_time;
		this.wash_add = from.wash_add;
		this.wash_finall = from.wash_finall;
		this.isSelect = from.isSelect;
		this.isTemp = from.isTemp;
		this.isNew = from.isNew;
	}
	
	/// <summary>
	/// Resets count, place, owner, item id, quality, type, intensify level, bind time and the three
	/// flags; tid, name, resources_type, hero_id, equipment stats, exp, mtime and the property and
	/// wash arrays keep their values.
	/// </summary>
	public void Clear(){
		this.num = 0;
		this.place = 0;
		this.user_id = 0;
		this.item_id = 0;
		this.quality_id = 0;
		this.item_type = 0;
		this.intensifyLv = 0;
		this.cancel_bind_time = 0;
		this.isSelect = false;
		this.isTemp=false;
		this.isNew=false;
	}
}
