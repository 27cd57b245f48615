/*
 * Protobuf-net response wrapping an action result and an array of map military entries.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapArmyMilitaryInfoValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public BigMapArmyMilitaryListValue[] listvo;
}
