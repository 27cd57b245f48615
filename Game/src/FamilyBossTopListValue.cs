/*
 * Protobuf response wrapping an ActionResult and an array of BossTopListValue under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBossTopListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public BossTopListValue[] listVO;
}
