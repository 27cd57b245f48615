/*
 * Protobuf-net message describing one athletics opponent: nickname, level, family, power, form id,
 * order number, picture, ids, hero lineup, pname, prestige, battle count and wangcheng string.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class DefianterValue {
	[ProtoMember (1)]
	public string nickname;
	[ProtoMember (2)]
	public int level;
	[ProtoMember (3)]
	public string familyname;
	[ProtoMember (4)]
	public int power;
	[ProtoMember (5)]
	public int form_id;
	[ProtoMember (6)]
	public int order_num;
	[ProtoMember (7)]
	public int pic;
	[ProtoMember (8)]
	public int user_id;
	[ProtoMember (9)]
	public string huid;
	[ProtoMember (10)]
	public DeheroValue[] hero_info;
	[ProtoMember (11)]
	public string pname;
	[ProtoMember (12)]
	public int prestige;
	[ProtoMember (13)]
	public int family_id;
	[ProtoMember (14)]
	public int battle_num;
	[ProtoMember (15)]
	public string wangcheng;
	/// <summary>
	/// number and timeCD carry no ProtoMember attribute, so protobuf-net skips them; they stay 0
	/// after deserializing until client code sets them.
	/// </summary>
	public int number;
	public int timeCD;
}
