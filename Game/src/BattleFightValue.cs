/*
 * Protobuf-net response wrapping an action result, the full battle info and a separate fight
 * result.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BattleFightValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public BattleInfoValue battleInfo;
	[ProtoMember (3)]
	public BattleMapResultValue fight_result;
}
