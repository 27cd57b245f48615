/*
 * Protobuf-net reply made of an action result and a list of sweeps, where each sweep is itself a
 * list of common rewards.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class TavernChallengeSweepListValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TavernChallengeSweepValue[] listvo;
}
[ProtoContract]//注意这里。
public class TavernChallengeSweepValue
{
	[ProtoMember(1)]//标识
	public CommonRewardValue[] listvo;
}
