/*
 * Protobuf-net response with an action result, updated item entries, a ctime and an integer
 * is_crit array.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class ResultStrengthenListValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public ItemValue[] listVO;
	[ProtoMember (3)]
	public int ctime;
	[ProtoMember (4)]
	public int[] is_crit;
}
