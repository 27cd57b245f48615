/*
 * Protobuf-net reply with an ActionResult and an array of FreeBuildActionListValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class ResultFreeActionListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public FreeBuildActionListValue[] listValue;
	
}
