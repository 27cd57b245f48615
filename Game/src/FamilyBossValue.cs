/*
 * Protobuf response wrapping an ActionResult and one BossValue, which stays null if tag 2 is
 * absent.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBossValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public BossValue bossVO;
}
