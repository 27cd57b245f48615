/*
 * Protobuf-net response wrapping an action result and the common reward list returned for an item
 * use.
 */
using ProtoBuf;

[ProtoContract]
public class UseItemListValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public CommonRewardValue[] list;
}
