/*
 * Protobuf-net message pairing a battle key string with an integer win flag.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsFightValue {
	[ProtoMember (1)]
	public string battle_key;
	[ProtoMember (2)]
	public int win_flag;
}
