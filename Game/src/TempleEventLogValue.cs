/*
 * Protobuf record of one temple event, thirteen fields under tags 1–13, the element of
 * TempleValue.EventLogList.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class TempleEventLogValue
{
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public int Time;

	[ProtoMember(3)]
	public int Type;

	/// <summary>
	/// Each side of the event is given twice, as an integer id and a string name, for both the
	/// family and the user.
	/// </summary>
	[ProtoMember(4)]
	public int To_family_id;

	[ProtoMember(5)]
	public string To_family_name;

	[ProtoMember(6)]
	public int From_family_id;

	[ProtoMember(7)]
	public string From_family_name;

	[ProtoMember(8)]
	public int To_user_id;

	[ProtoMember(9)]
	public string To_user_name;

	[ProtoMember(10)]
	public int From_user_id;

	[ProtoMember(11)]
	public string From_user_name;

	[ProtoMember(12)]
	public int Num;

	[ProtoMember(13)]
	public string Huid;
}
