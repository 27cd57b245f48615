/*
 * Protobuf-net response wrapping an action result and one athletics fight outcome.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ResultAthleticsFightValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AthleticsFightValue athleticsFight;
}
