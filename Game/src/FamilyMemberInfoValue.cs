/*
 * Protobuf record of one family member, twelve fields under tags 1–12, used as the element of
 * FamilyListValue.listMember.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyMemberInfoValue
{
	[ProtoMember(1)]
	public int Contribute;

	[ProtoMember(2)]
	public string Nickname;

	[ProtoMember(3)]
	public int Level;

	[ProtoMember(4)]
	public int Family_place;

	[ProtoMember(5)]
	public int User_id;

	[ProtoMember(6)]
	public int AvatarID;

	[ProtoMember(7)]
	public string Login_status;

	[ProtoMember(8)]
	public int Place_id;

	[ProtoMember(9)]
	public int Region_id;

	[ProtoMember(10)]
	public int Battle_num;

	[ProtoMember(11)]
	public int Prestige;

	[ProtoMember(12)]
	public int Friend;

	/// <summary>
	/// OpenType has no ProtoMember tag, so it is never serialized; it is 0 on every freshly
	/// deserialized object and must be filled in locally.
	/// </summary>
	public int OpenType;
}
