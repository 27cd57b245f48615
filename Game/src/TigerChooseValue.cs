/*
 * Protobuf-net entry with a num and an integer choose array.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class TigerChooseValue {
	[ProtoMember (1)]
	public int num;
	[ProtoMember (2)]
	public int[] choose;
}
