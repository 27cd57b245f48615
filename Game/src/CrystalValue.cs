/*
 * Protobuf-net messages for one crystal record, whose refresh_arr lists position entries that each
 * carry a type and a number. The member tags fix the wire layout, so renumbering them breaks
 * decoding of existing data.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class CrystalPosValue
{
	[ProtoMember(1)]//标识
	public int pos;
	[ProtoMember(2)]
	public int type;
	[ProtoMember(3)]
	public int num;
}
[ProtoContract]//注意这里。
public class CrystalValue
{
	[ProtoMember(1)]//标识
	public int id;
	[ProtoMember(2)]
	public int user_id;
	[ProtoMember(3)]
	public int b_num;
	[ProtoMember(4)]
	public int p_num;
	[ProtoMember(5)]
	public CrystalPosValue[] refresh_arr;
	[ProtoMember(6)]
	public int status;
	[ProtoMember(7)]
	public int open_type;
}
