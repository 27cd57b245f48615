/*
 * Protobuf response with an ActionResult and two integers that read as 0 when the sender omits
 * them.
 */
using ProtoBuf;

[ProtoContract]
public class FamilyBossInspireValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public int Coldtime;

	[ProtoMember(3)]
	public int Suc_flag;
}
