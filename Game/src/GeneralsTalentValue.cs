/*
 * Protobuf record of status, result, a message and several integer counters, reused as the
 * actionResult field of ResultMedalValue.
 */
using ProtoBuf;

[ProtoContract]
public class GeneralsTalentValue
{
	[ProtoMember(1)]
	public int status;

	[ProtoMember(2)]
	public int result;

	[ProtoMember(3)]
	public string msg;

	[ProtoMember(4)]
	public int gold;

	[ProtoMember(5)]
	public int silver;

	[ProtoMember(6)]
	public int orders;

	[ProtoMember(7)]
	public int exp;

	[ProtoMember(8)]
	public int max_exp;

	[ProtoMember(9)]
	public int level;

	[ProtoMember(10)]
	public int cold_time;

	/// <summary>
	/// An absent repeated field leaves this array null rather than empty, so check for null before
	/// reading it.
	/// </summary>
	[ProtoMember(11)]
	public int[] resultIntArray;
}
