/*
 * Protobuf response with an ActionResult, an integer and one CommonRewardValue.
 */
using ProtoBuf;

[ProtoContract]
public class GenuineEnergyCallOneValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public int cur_star;

	[ProtoMember(3)]
	public CommonRewardValue award;
}
