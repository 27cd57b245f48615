/*
 * Protobuf entry pairing a buff id with its ctime int; PlayerValue holds arrays of these.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class EquipBuffValue
{
	[ProtoMember (1)]
	public int buff_id;
	
	[ProtoMember (2)]
	public int ctime;
}
