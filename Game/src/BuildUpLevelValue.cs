/*
 * Protobuf-net reply with an ActionResult and an array of ColdListValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class BuildUpLevelValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public ColdListValue[] coldlist;
}
