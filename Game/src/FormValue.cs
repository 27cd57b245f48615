/*
 * Protobuf record of one formation entry with nine position slots, pos1–pos9 on tags 5–13, sent in
 * ResultFormListValue and FormationAutoLineupValue.
 */
using ProtoBuf;

[ProtoContract]
public class FormValue
{
	[ProtoMember(1)]
	public int id;

	[ProtoMember(2)]
	public int user_id;

	[ProtoMember(3)]
	public int form_id;

	[ProtoMember(4)]
	public int level;

	/// <summary>
	/// The nine slots are separate fields rather than an array, so code that walks the positions
	/// must name each field in turn.
	/// </summary>
	[ProtoMember(5)]
	public int pos1;

	[ProtoMember(6)]
	public int pos2;

	[ProtoMember(7)]
	public int pos3;

	[ProtoMember(8)]
	public int pos4;

	[ProtoMember(9)]
	public int pos5;

	[ProtoMember(10)]
	public int pos6;

	[ProtoMember(11)]
	public int pos7;

	[ProtoMember(12)]
	public int pos8;

	[ProtoMember(13)]
	public int pos9;

	[ProtoMember(14)]
	public int is_on;
}
