/*
 * Protobuf response with an ActionResult and one integer under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class TempleDailvRewardValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public int get;
}
