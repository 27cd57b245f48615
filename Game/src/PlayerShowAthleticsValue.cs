/*
 * Protobuf-net response wrapping an action result and a single opponent's details.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class PlayerShowAthleticsValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public DefianterValue defianter;
}
