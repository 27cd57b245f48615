/*
 * Protobuf-net entry with id and num; type and index carry no ProtoMember, so they stay
 * client-side.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class UsercDetailValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public int num;
	public int type;
	public int index;
}
