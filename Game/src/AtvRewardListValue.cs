/*
 * Protobuf-net entry with an id, a finish value and an array of common rewards.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AtvRewardListValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public int finish;
	[ProtoMember (3)]
	public CommonRewardValue[] reward;
}
