/*
 * Protobuf response with an ActionResult, a string and two AwardListObtainedValue arrays,
 * obtainRewards under tag 3 and sellRewards under tag 4.
 */
using ProtoBuf;

[ProtoContract]
public class GenuineEnergyObtainedValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public string sell_type;

	[ProtoMember(3)]
	public AwardListObtainedValue[] obtainRewards;

	[ProtoMember(4)]
	public AwardListObtainedValue[] sellRewards;
}
