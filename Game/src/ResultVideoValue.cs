/*
 * Protobuf-net response pairing an ActionResult with a listVO of MapViderValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class ResultVideoValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public MapViderValue[] listVO;
}
