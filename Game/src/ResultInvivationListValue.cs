/*
 * Protobuf response wrapping an ActionResult and one InvivationValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class ResultInvivationListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public InvivationValue listvo;
}
