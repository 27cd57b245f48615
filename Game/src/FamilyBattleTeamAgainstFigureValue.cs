/*
 * Protobuf-net response carrying a team bracket as four arrays of
 * BattleTeamAgainstFigureListValue, named sixteen, eight, four and two, plus one final entry and a
 * countdown.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamAgainstFigureValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	/// <summary>
	/// Each array is separate on the wire, and any of them may deserialize as null when it has no
	/// slots.
	/// </summary>
	[ProtoMember(2)]
	public BattleTeamAgainstFigureListValue[] Evolutions_sixteen;
	[ProtoMember(3)]
	public BattleTeamAgainstFigureListValue[] Evolutions_eight;
	[ProtoMember(4)]
	public BattleTeamAgainstFigureListValue[] Evolutions_four;
	[ProtoMember(5)]
	public BattleTeamAgainstFigureListValue[] Evolutions_two;
	/// <summary>
	/// Evolutions_one is a single message rather than an array, so it is null when the sender omits
	/// it.
	/// </summary>
	[ProtoMember(6)]
	public BattleTeamAgainstFigureListValue Evolutions_one;
	[ProtoMember(7)]
	public int Countdown;
}
