/*
 * Protobuf-net sender profile that ChatValue.data carries: player and avatar ids, level, power,
 * place and region ids, hostile, family and nick names, and top_fy.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class ChatDataValue
{
	[ProtoMember(1)]
	public int playerId;
	[ProtoMember(2)]
	public int avatarId;
	[ProtoMember(3)]
	public int level;
	[ProtoMember(4)]
	public int power;
	[ProtoMember(5)]
	public int placeId;
	[ProtoMember(6)]
	public int regionId;
	[ProtoMember(7)]
	public int hostile;
	[ProtoMember(8)]
	public string familyName;
	[ProtoMember(9)]
	public string nickName;
	[ProtoMember(10)]
	public int top_fy;
}
