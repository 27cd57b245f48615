/*
 * Protobuf-net response wrapping an action result; listvo holds a single BigMapAdditionValue, not
 * an array.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapAdditionListValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public BigMapAdditionValue listvo;
}
