/*
 * Protobuf-net detail for a resource tile: resource id and amount, a user and family, the
 * collecting event and its timing, soldiers and heroes.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapResourcesInfoValue
{
	[ProtoMember(1)]
	public int res_id;
	[ProtoMember(2)]
	public int res_num;
	[ProtoMember(3)]
	public int userId;
	[ProtoMember(4)]
	public string nickname;
	[ProtoMember(5)]
	public int familyId;
	[ProtoMember(6)]
	public string familyName;
	[ProtoMember(7)]
	public string huid;
	[ProtoMember(8)]
	public string eventid;
	[ProtoMember(9)]
	public int collectStartTime;//采集开始时间
	[ProtoMember(10)]
	public int collectEndTime;//采集结束时间
	[ProtoMember(11)]
	public int collectTotal;//累计采集量
	[ProtoMember(12)]
	public BigMapSoldierInfoValue[] soldiers; //士兵
	/// <summary>
	/// Heroes arrive as a single string, unlike soldiers, which are structured
	/// BigMapSoldierInfoValue entries.
	/// </summary>
	[ProtoMember(13)]
	public string heros; //英雄string
}
