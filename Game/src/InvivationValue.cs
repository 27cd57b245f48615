/*
 * Protobuf record of a string key, an integer, an InvationRewardValue array and one
 * BeInvationUserValue, nested in ResultInvivationListValue.
 */
using ProtoBuf;

[ProtoContract]
public class InvivationValue
{
	[ProtoMember(1)]
	public string code_key;

	[ProtoMember(2)]
	public int cur;

	[ProtoMember(3)]
	public InvationRewardValue[] reward;

	[ProtoMember(4)]
	public BeInvationUserValue be_invate_info;
}
