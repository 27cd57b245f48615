/*
 * Protobuf record of one family task, ten fields whose tags run 1–3 and then 5–11.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class TaskValue
{
	[ProtoMember(1)]
	public int Id;

	[ProtoMember(2)]
	public int Family_id;

	[ProtoMember(3)]
	public int[] Task_array;

	/// <summary>
	/// Tag numbering jumps from 3 to 5; any field later placed on tag 4 must match what the sender
	/// writes there.
	/// </summary>
	[ProtoMember(5)]
	public int Activate_id;

	[ProtoMember(6)]
	public string Activate_nickname;

	[ProtoMember(7)]
	public int Progress;

	[ProtoMember(8)]
	public int Task_id;

	[ProtoMember(9)]
	public int Ctime;

	[ProtoMember(10)]
	public int AvatarID;

	[ProtoMember(11)]
	public int Family_place;
}
