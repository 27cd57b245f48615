/*
 * Protobuf record of five fields under tags 1–5, used as the element of
 * GenuineEnergyObtainedValue's two reward arrays.
 */
using ProtoBuf;

[ProtoContract]
public class AwardListObtainedValue
{
	[ProtoMember(1)]
	public int bid;

	[ProtoMember(2)]
	public string ctype;

	[ProtoMember(3)]
	public int id;

	[ProtoMember(4)]
	public int num;

	[ProtoMember(5)]
	public int price;
}
