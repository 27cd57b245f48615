/*
 * Protobuf-net reply with an ActionResult and one BigMapArmyQueueValue.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapSpeedUpValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapArmyQueueValue listvo;
}
