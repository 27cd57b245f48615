/*
 * Protobuf-net entry with two integers, place and num, listed by the athletics shop response.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsGoodsValue {
	[ProtoMember (1)]
	public int place;
	[ProtoMember (2)]
	public int num;
}
