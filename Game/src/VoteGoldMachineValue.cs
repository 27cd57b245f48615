/*
 * Protobuf-net entry pairing an integer id with a gold amount sent as a string.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class VoteGoldMachineValue {
	[ProtoMember (1)]
	public int id;
	[ProtoMember (2)]
	public string gold;
}
