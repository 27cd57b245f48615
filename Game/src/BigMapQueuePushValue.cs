/*
 * Protobuf-net push message wrapping an array of BigMapQueuePushListValue entries, with no
 * ActionResult.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapQueuePushValue
{
	[ProtoMember(1)]
	public BigMapQueuePushListValue[] listvo;
}
