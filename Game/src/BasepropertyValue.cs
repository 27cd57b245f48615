/*
 * Protobuf-net entry with a num, a type string and an idx, used in item property arrays.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BasepropertyValue {
	[ProtoMember (1)]
	public int num;
	[ProtoMember (2)]
	public string type;
	[ProtoMember (3)]
	public int idx;
}
