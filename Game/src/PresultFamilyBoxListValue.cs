/*
 * Protobuf response wrapping an ActionResult and one AllFamilyBoxValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class PresultFamilyBoxListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public AllFamilyBoxValue listvo;
}
