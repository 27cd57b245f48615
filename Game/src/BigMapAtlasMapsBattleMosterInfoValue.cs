/*
 * Protobuf-net response wrapping an action result and one BigMapAtlasMapsBattleMosterValue.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BigMapAtlasMapsBattleMosterInfoValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public BigMapAtlasMapsBattleMosterValue listvo;
}
