/*
 * Protobuf response with an ActionResult, an array of TechValue entries and two integers under
 * tags 3 and 4.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyTechValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public TechValue[] listVO;

	[ProtoMember(3)]
	public int curNum;

	[ProtoMember(4)]
	public int maxNum;
}
