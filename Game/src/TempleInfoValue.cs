/*
 * Protobuf record of four integers, nested in TempleValue under tag 1.
 */
using ProtoBuf;

[ProtoContract]
public class TempleInfoValue
{
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public int Family_id;

	[ProtoMember(3)]
	public int Lv;

	[ProtoMember(4)]
	public int Exp;
}
