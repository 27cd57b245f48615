/*
 * Protobuf record of one family, eight fields under tags 1–8, the element of
 * FamilyTempleCanWarFamilyListValue.FamilyList.
 */
using ProtoBuf;

[ProtoContract]
public class TempleCanWarFamilyValue
{
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public string Name;

	[ProtoMember(3)]
	public int Level;

	[ProtoMember(4)]
	public int Cur_player;

	[ProtoMember(5)]
	public int Max_player;

	[ProtoMember(6)]
	public int BoxNum;

	[ProtoMember(7)]
	public int against;

	[ProtoMember(8)]
	public string huid;
}
