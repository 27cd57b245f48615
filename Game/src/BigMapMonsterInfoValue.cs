/*
 * Protobuf-net monster detail for a tile: a monster id and remianHP value.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapMonsterInfoValue
{
	[ProtoMember(1)]
	public int monsterId;
	[ProtoMember(2)]
	public int remianHP;
}
