/*
 * Protobuf record of two ids and a GeneralsCultureData array, the element of
 * ResultHeroMedicamentListValue.listValue.
 */
using ProtoBuf;

[ProtoContract]
public class HeroMedicamentValue
{
	[ProtoMember(1)]
	public int use_id;

	[ProtoMember(2)]
	public int hero_id;

	[ProtoMember(3)]
	public GeneralsCultureData[] array;
}
