/*
 * Protobuf-net reward state with integer has and num fields.
 */
using ProtoBuf;

[ProtoContract]
public class CollectionRewardValue
{
	[ProtoMember(1)]
	public int has;
	[ProtoMember(2)]
	public int num;
}
