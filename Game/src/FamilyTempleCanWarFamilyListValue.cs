/*
 * Protobuf response with an ActionResult plus two arrays, TempleCanWarFamilyValue families under
 * tag 2 and TempleCanFightPersonValue persons under tag 3.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyTempleCanWarFamilyListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public TempleCanWarFamilyValue[] FamilyList;

	[ProtoMember(3)]
	public TempleCanFightPersonValue[] PersonList;
}
