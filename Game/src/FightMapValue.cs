/*
 * Protobuf-net reply pairing an ActionResult with one FightMapResultValue.
 */
using ProtoBuf;

[ProtoContract]
public class FightMapValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public FightMapResultValue resultVO;
}
