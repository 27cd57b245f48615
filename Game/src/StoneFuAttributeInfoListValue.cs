/*
 * Protobuf record of one attribute type and value, both integers, under tags 1 and 2.
 */
using ProtoBuf;

[ProtoContract]
public class StoneFuAttributeInfoListValue
{
	[ProtoMember(1)]
	public int attribute_type;

	[ProtoMember(2)]
	public int attribute_val;
}
