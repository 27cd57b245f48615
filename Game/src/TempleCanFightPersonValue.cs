/*
 * Protobuf record of one person, nine fields under tags 1–9, the element of
 * FamilyTempleCanWarFamilyListValue.PersonList.
 */
using ProtoBuf;

[ProtoContract]
public class TempleCanFightPersonValue
{
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public string Nickname;

	[ProtoMember(3)]
	public int Level;

	[ProtoMember(4)]
	public int AvatarID;

	[ProtoMember(5)]
	public int Family_id;

	[ProtoMember(6)]
	public string Family_name;

	[ProtoMember(7)]
	public int Num;

	/// <summary>
	/// Integer flags like this read as 0 when the sender omits them, because protobuf does not
	/// write default values.
	/// </summary>
	[ProtoMember(8)]
	public int Canf;

	[ProtoMember(9)]
	public int Is_friend;
}
