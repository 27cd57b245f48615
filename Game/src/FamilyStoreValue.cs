/*
 * Protobuf response with an ActionResult, an array of StoreValue items and one integer under tag
 * 3.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyStoreValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public StoreValue[] listVO;

	[ProtoMember(3)]
	public int crontribute;
}
