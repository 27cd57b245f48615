/*
 * Protobuf-net detail for a super mine tile: family, avatar, mine id, time window and pname. A
 * nested BigMapSupermineSelfInfoValue holds the player's own collection event, total, timing,
 * heroes string and soldiers.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapSupermineInfoValue
{
	[ProtoMember(1)]
	public int familyId;
	[ProtoMember(2)]
	public string familyName;
	[ProtoMember(3)]
	public int avatarID;
	[ProtoMember(4)]
	public string huid;
	[ProtoMember(5)]
	public int mineId;
	[ProtoMember(6)]
	public int timeStart;//开始时间
	[ProtoMember(7)]
	public int timeEnd;//结束时间
	[ProtoMember(8)]
	public string pname;	
	/// <summary>
	/// Its own timeStart and timeEnd pair is separate from the mine-level pair above.
	/// </summary>
	[ProtoMember(9)]
	public BigMapSupermineSelfInfoValue selfInfo; //自己的
}

[ProtoContract]
public class BigMapSupermineSelfInfoValue
{
	[ProtoMember(1)]
	public string eventId;	
	[ProtoMember(2)]
	public int collectTotal;//累计采集量
	[ProtoMember(3)]
	public int timeStart;//采集时间
	[ProtoMember(4)]
	public int timeEnd;//采集结束时间
	[ProtoMember(5)]
	public string heros; //英雄string;
	[ProtoMember(6)]
	public BigMapSoldierInfoValue[] soldiers; //士兵
}
