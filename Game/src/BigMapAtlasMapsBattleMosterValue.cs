/*
 * Protobuf-net message with five integer fields holding current and maximum counts plus a purchase
 * count.
 */
using UnityEngine;
using ProtoBuf;
[ProtoContract]
public class BigMapAtlasMapsBattleMosterValue
{
	[ProtoMember(1)]
	public int curNum;
	[ProtoMember(2)]
	public int maxNum;
	[ProtoMember(3)]
	public int familyBoxCurNum;
	[ProtoMember(4)]
	public int familyBoxMaxNum;
	[ProtoMember(5)]
	public int buyCurNum;
}
