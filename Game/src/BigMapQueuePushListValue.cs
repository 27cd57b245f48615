/*
 * Protobuf-net push entry with a string type, an integer value and an eventid.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapQueuePushListValue
{
	[ProtoMember(1)]
	public string type;
	[ProtoMember(2)]
	public int value;
	[ProtoMember(3)]
	public string eventid;
}
