/*
 * Protobuf-net reply that pairs an action result with a list of fight map results.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class TalchemySnatchMulctValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public FightMapResultValue[] List_vo;
}
