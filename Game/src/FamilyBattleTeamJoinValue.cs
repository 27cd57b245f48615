/*
 * Protobuf-net response pairing an ActionResult with a listVO of BattleTeamJoinListValue rows.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamJoinValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleTeamJoinListValue[] listVO;
}
