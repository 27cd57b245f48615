/*
 * Protobuf-net response wrapping an action result and an array of army queue entries.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapArmyQueueInfoValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public BigMapArmyQueueValue[] listvo;
}
