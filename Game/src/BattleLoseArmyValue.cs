/*
 * Protobuf-net message with the ak and df side losses of one battle, as integers.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BattleLoseArmyValue {
	[ProtoMember (1)]
	public int ak_lose;
	[ProtoMember (2)]
	public int df_lose;
}
