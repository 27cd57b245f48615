/*
 * Protobuf snapshot of one player, tagged 1 to 51 in declaration order; the tag numbers, not field
 * names, identify values on the wire, so renumbering one breaks decoding of already-encoded data.
 * Currencies and resources such as gold, silver, grain, wood, iron, mithral and forage are plain
 * ints. Nested messages are first_pay_flag and two EquipBuffValue arrays. Many yes/no states, such
 * as is_newer, haspay and is_free, are ints.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PlayerValue
{
	[ProtoMember (1)]
	public int id;
	

	/// <summary>
	/// The account id is a string, while the player id at tag 1 is an int.
	/// </summary>
	[ProtoMember (2)]
	public string accountId;
	

	[ProtoMember (3)]
	public string nickname;
	

	[ProtoMember (4)]
	public int level;
	

	[ProtoMember (5)]
	public int hero_id;
	

	[ProtoMember (6)]
	public int sex;
	

	[ProtoMember (7)]
	public int exp;
	

	[ProtoMember (8)]
	public int max_exp;
	

	[ProtoMember (9)]
	public int is_newer;
	

	[ProtoMember (10)]
	public int family_id;
	

	[ProtoMember (11)]
	public string family_name;
	

	[ProtoMember (12)]
	public int family_place;

	[ProtoMember (13)]
	public int gold;
	

	/// <summary>
	/// A nested message; it stays null when tag 14 is absent from the payload.
	/// </summary>
	[ProtoMember (14)]
	public FirstPlayModelValue first_pay_flag;

	[ProtoMember (15)]
	public int orders;
	

	[ProtoMember (16)]
	public int orders_max;
	

	[ProtoMember (17)]
	public int silver;
	
	[ProtoMember (18)]
	public int army_num;
	

	[ProtoMember (19)]
	public int forage;
	

	[ProtoMember (20)]
	public int step_point;
	

	[ProtoMember (21)]
	public int vip_lv;
	

	[ProtoMember (22)]
	public int vip_point;
	

	[ProtoMember (23)]
	public int haspay;
	

	[ProtoMember (24)]
	public int avatarID;
	

	[ProtoMember (25)]
	public int prestige;
	

	[ProtoMember (26)]
	public int place_id;
	

	[ProtoMember (27)]
	public int region_id;
	

	[ProtoMember (28)]
	public int map_id;

	[ProtoMember (29)]
	public int bag_num;

	/// <summary>
	/// Repeated tag 30; protobuf-net can leave it null rather than empty when no entries arrive, so
	/// callers should check before iterating.
	/// </summary>
	[ProtoMember (30)]
	public EquipBuffValue[] equip_buff;
	
	
	[ProtoMember (31)]
	public int migrate;
	
	[ProtoMember (32)]
	public int fchange;
	
	
	/// <summary>
	/// Same element type as equip_buff at tag 30, but a separate list at tag 33.
	/// </summary>
	[ProtoMember (33)]
	public EquipBuffValue[] warcity_buff;


	[ProtoMember (34)]
	public int ser_day;


	[ProtoMember (35)]
	public string huid;


	[ProtoMember (36)]
	public int mcard;


	[ProtoMember (37)]
	public int mday;
	//头像
	[ProtoMember (38)]
	public int headchange;
	//关键点
	[ProtoMember (39)]
	public int[] pay_money;
	//注册天数
	[ProtoMember (40)]
	public int reg_day;
	//玉米
	[ProtoMember (41)]
	public int grain;
	//木材
	[ProtoMember (42)]
	public int wood;
	//铁矿
	[ProtoMember (43)]
	public int iron;
	//秘银
	[ProtoMember (44)]
	public int mithral;
	
	[ProtoMember (45)]
	public int sskill;

	[ProtoMember (46)]
	public int strain;

	[ProtoMember (47)]
	public int smagic;
	//是否加入了家族
	[ProtoMember (48)]
	public int getfamily; 
	//家族成员状态 0 离线，1在线，2忙碌
	[ProtoMember (49)]
	public int ostat; 
	//家族成员名称 ，在家族请求时用
	[ProtoMember (50)]
	public string pname; 
	//免费战斗模式 0不是 1是免费
	[ProtoMember (51)]
	public int is_free; 
}
