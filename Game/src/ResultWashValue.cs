/*
 * Protobuf-net response wrapping an action result and an array of item entries.
 */
using ProtoBuf;

[ProtoContract]
public class ResultWashValue {
	[ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoMember (2)]
	public ItemValue[] listVO;
}
