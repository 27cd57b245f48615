/*
 * Protobuf response wrapping an ActionResult and one ForceCollectionValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class PresultForceCollectionValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public ForceCollectionValue listvo;
}
