/*
 * Protobuf-net response pairing an ActionResult with ranked families and several int fields
 * covering registration, count, countdown, join state and open-service timing.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamRankValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleTeamRankListValue[] listVO;
	/// <summary>
	/// Registration, Join and the open fields are plain ints whose meanings are not defined by this
	/// class.
	/// </summary>
	[ProtoMember(3)]
	public int Registration;
	[ProtoMember(4)]
	public int Num;
	[ProtoMember(5)]
	public int Countdown;
	[ProtoMember(6)]
	public int Join;
	[ProtoMember(7)]
	public int open_service_time;
	[ProtoMember(8)]
	public int open_day;
}
