/*
 * Protobuf-net response pairing an ActionResult with a num value.
 */
using ProtoBuf;

[ProtoContract]
public class ResultBuyOrderValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int num;
}
