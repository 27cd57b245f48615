/*
 * Protobuf response wrapping an ActionResult and one TempleValue, which is null when tag 2 is
 * absent.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyTempleValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public TempleValue Temple;
}
