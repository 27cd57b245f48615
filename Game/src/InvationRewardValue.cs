/*
 * Protobuf record of two integers, the element of InvivationValue.reward.
 */
using ProtoBuf;

[ProtoContract]
public class InvationRewardValue
{
	[ProtoMember(1)]
	public int num;

	[ProtoMember(2)]
	public int stat;
}
