/*
 * Protobuf response wrapping an ActionResult and an ItemValue array under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class ResultOpenItemListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public ItemValue[] listValue;
}
