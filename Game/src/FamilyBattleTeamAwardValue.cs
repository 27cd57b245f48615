/*
 * Protobuf-net response pairing an ActionResult with award rows and an Award_num counter.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBattleTeamAwardValue {
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleTeamAwardListValue[] listVO;
	[ProtoMember(3)]
	public int Award_num;
}
