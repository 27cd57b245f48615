/*
 * Protobuf response wrapping an ActionResult and one CircleValue, which stays null if tag 2 is
 * absent.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyCircleValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public CircleValue circle;
}
