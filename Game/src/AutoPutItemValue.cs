/*
 * Protobuf message carrying an ActionResult and two ItemValue arrays, oldItems under tag 2 and
 * newItems under tag 3.
 */
using ProtoBuf;

[ProtoContract]
public class AutoPutItemValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public ItemValue[] oldItems;

	[ProtoMember(3)]
	public ItemValue[] newItems;
}
