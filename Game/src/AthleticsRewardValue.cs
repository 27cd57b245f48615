/*
 * Protobuf-net message pairing a bid with a num, used singly and in arrays by other reward
 * messages.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsRewardValue {
	[ProtoMember (1)]
	public int bid;
	[ProtoMember (2)]
	public int num;
}
