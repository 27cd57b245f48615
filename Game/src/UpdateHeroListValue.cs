/*
 * Protobuf-net entry with quality, num, finish and count integers and an array of common rewards.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class UpdateHeroListValue {
	[ProtoMember (1)]
	public int quality;
	[ProtoMember (2)]
	public int num;
	[ProtoMember (3)]
	public int finish;
	[ProtoMember (4)]
	public CommonRewardValue[] reward;
	[ProtoMember (5)]
	public int count;
}
