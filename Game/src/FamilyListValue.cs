/*
 * Protobuf response combining an ActionResult, a FamilyMemberInfoValue array, one
 * FamilyInnerInfoValue and four integers under tags 4–7.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public FamilyMemberInfoValue[] listMember;

	[ProtoMember(3)]
	public FamilyInnerInfoValue familyVO;

	[ProtoMember(4)]
	public int num;

	[ProtoMember(5)]
	public int fbo;

	[ProtoMember(6)]
	public int boxnum;

	[ProtoMember(7)]
	public int ifirst;
}
