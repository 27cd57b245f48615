/*
 * Protobuf record of one user's id, level and name, nested inside InvivationValue under tag 4.
 */
using ProtoBuf;

[ProtoContract]
public class BeInvationUserValue
{
	[ProtoMember(1)]
	public int be_invate_id;

	[ProtoMember(2)]
	public int be_invite_level;

	[ProtoMember(3)]
	public string be_invite_name;
}
