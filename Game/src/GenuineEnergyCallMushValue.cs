/*
 * Protobuf response with an ActionResult, two CommonRewardValue arrays under tags 2 and 3, and
 * three integers under tags 4–6.
 */
using ProtoBuf;

[ProtoContract]
public class GenuineEnergyCallMushValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public CommonRewardValue[] award_give;

	[ProtoMember(3)]
	public CommonRewardValue[] award_drop;

	[ProtoMember(4)]
	public int sliver;

	[ProtoMember(5)]
	public int num;

	[ProtoMember(6)]
	public int sale_price;
}
