/*
 * Protobuf response wrapping an ActionResult and one AllFamilyOpenMessageValue.
 */
using ProtoBuf;

[ProtoContract]
public class PresultOpenFamilyMessageValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public AllFamilyOpenMessageValue listvo;
}
