/*
 * Protobuf-net response returning an action result, the shop's goods entries and a points total.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class AthleticsShopValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public AthleticsGoodsValue[] goods;
	[ProtoMember (3)]
	public int points;
}
