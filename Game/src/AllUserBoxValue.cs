/*
 * Protobuf-net message for one box record, used as the element type of AllFamilyBoxValue.boxlist.
 */
using ProtoBuf;

[ProtoContract]
public class AllUserBoxValue {
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int user_id;
	[ProtoMember(3)]
	public int ctype;
	[ProtoMember(4)]
	public int item_id;
	[ProtoMember(5)]
	public int num;
	[ProtoMember(6)]
	public string open_chest;
	[ProtoMember(7)]
	public int mtime;

}
