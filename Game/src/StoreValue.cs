/*
 * Protobuf record of three integers; isSelect has no tag, so it never travels and is false after
 * deserialization.
 */
using ProtoBuf;

[ProtoContract]
public class StoreValue
{
	[ProtoMember(1)]
	public int item_id;

	[ProtoMember(2)]
	public int has_buy;

	[ProtoMember(3)]
	public int person_buy;

	public bool isSelect;
}
