/*
 * Protobuf-net response wrapping an action result and an array of user detail entries.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ResultUserDetailValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public UsercDetailValue[] listvo;
}
