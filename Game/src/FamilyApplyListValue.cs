/*
 * Protobuf-net response pairing an ActionResult with a listVO of ApplyListValue rows.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyApplyListValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public ApplyListValue[] listVO;
}
