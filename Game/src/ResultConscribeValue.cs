/*
 * Protobuf-net reply that pairs an action result with a list of heroes.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class ResultConscribeValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public HeroValue[] heroList;
}
