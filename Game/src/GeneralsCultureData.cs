/*
 * Protobuf record of a position and an item id, used as the element of HeroMedicamentValue.array.
 */
using ProtoBuf;

[ProtoContract]
public class GeneralsCultureData
{
	[ProtoMember(1)]
	public int pos;

	[ProtoMember(2)]
	public int itemId;
}
