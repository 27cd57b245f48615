/*
 * Protobuf response with an ActionResult, an AllFamilyBoardValue array and an integer under tag 3.
 */
using ProtoBuf;

[ProtoContract]
public class PresultOpenFamilyBoardValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public AllFamilyBoardValue[] listvo;

	[ProtoMember(3)]
	public int num;
}
