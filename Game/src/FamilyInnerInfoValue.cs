/*
 * Protobuf record of seventeen fields under tags 1–17 describing one family, nested in
 * FamilyListValue under tag 3.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyInnerInfoValue
{
	/// <summary>
	/// Each ProtoMember number is the field's wire tag: renaming a field does not affect decoding,
	/// but changing or reusing a number breaks decoding against the other side.
	/// </summary>
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public string Name;

	[ProtoMember(3)]
	public int Cur_player;

	[ProtoMember(4)]
	public int Max_player;

	[ProtoMember(5)]
	public string Inner_desc;

	[ProtoMember(6)]
	public string Owner_name;

	/// <summary>
	/// Owner_id is a string here, while FamilyMemberInfoValue.User_id is an int, so comparing them
	/// needs a conversion.
	/// </summary>
	[ProtoMember(7)]
	public string Owner_id;

	[ProtoMember(8)]
	public int Level;

	[ProtoMember(9)]
	public int Allscore;

	[ProtoMember(10)]
	public string Huid;

	[ProtoMember(11)]
	public string Desc;

	[ProtoMember(12)]
	public int Is_check;

	[ProtoMember(13)]
	public int Check_lv;

	[ProtoMember(14)]
	public string pname;

	[ProtoMember(15)]
	public int lang_type;

	[ProtoMember(16)]
	public int gift_lv;

	[ProtoMember(17)]
	public int battle_num;
}
