/*
 * Protobuf-net message for one family row in a family list, read as the element type of
 * AllFamilyValue.listVO.
 */
using ProtoBuf;

[ProtoContract]
public class AllPerFamilyValue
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
	public string Owner_name;
	/// <summary>
	/// Own_lv and Have_apply are strings on the wire, not ints, so parse them before comparing them
	/// as numbers.
	/// </summary>
	[ProtoMember(7)]
	public string Own_lv;
	[ProtoMember(8)]
	public string Huid;
	[ProtoMember(9)]
	public string Desc;
	[ProtoMember(10)]
	public string Have_apply;
	[ProtoMember(11)]
	public int Is_check;
	[ProtoMember(12)]
	public int Check_lv;
	/// <summary>
	/// Tags 13 to 16 follow on from 12, and each number must stay unique within this contract.
	/// </summary>
	[ProtoMember(13)]
	public int order_num;
	[ProtoMember(14)]
	public string	pname;
	[ProtoMember(15)]
	public int	lang_type;
	[ProtoMember(16)]
	public int	gift_lv;
	
}
