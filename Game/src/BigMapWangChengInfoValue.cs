/*
 * Protobuf-net royal-city detail for a tile: holder identity and family, coordinates, city status,
 * countdown and end time, avatar, pname and a two-digit cityType.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapWangChengInfoValue
{
	[ProtoMember(1)]
	public int userId;
	[ProtoMember(2)]
	public string nickname;
	[ProtoMember(3)]
	public int x;
	[ProtoMember(4)]
	public int y;
	[ProtoMember(5)]
	public int familyId;
	[ProtoMember(6)]
	public string familyName;
	[ProtoMember(7)]
	public string huid;
	[ProtoMember(8)]
	public int cityStatus;
	[ProtoMember(9)]
	public int timeDown;
	[ProtoMember(10)]
	public int timeEnd;
	[ProtoMember(11)]
	public int avatarID;
	[ProtoMember(12)]
	public string pname;
	[ProtoMember(13)]
	public int cityType; //城市类型,两位数,用来区分NPC城市
}
