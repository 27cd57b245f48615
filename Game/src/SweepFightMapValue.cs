/*
 * Protobuf-net response pairing an ActionResult with a resultVO array of FightMapResultValue
 * entries.
 */
using ProtoBuf;

[ProtoContract]
public class SweepFightMapValue {
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public FightMapResultValue[] resultVO;
}
