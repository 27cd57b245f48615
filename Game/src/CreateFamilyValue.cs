/*
 * Protobuf-net response pairing an ActionResult with the family_id it returns.
 */
using ProtoBuf;

[ProtoContract]
public class CreateFamilyValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int family_id;
}
