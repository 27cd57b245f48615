/*
 * Protobuf-net response pairing an ActionResult with two BattleTeamMemberListValue arrays,
 * List_register and List_troupe, plus a countdown.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamMemberValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	/// <summary>
	/// Both arrays use the same element type, so the field alone tells which group a member belongs
	/// to.
	/// </summary>
	[ProtoMember(2)]
	public BattleTeamMemberListValue[] List_register;
	[ProtoMember(3)]
	public BattleTeamMemberListValue[] List_troupe;
	[ProtoMember(4)]
	public int Countdown;
}
