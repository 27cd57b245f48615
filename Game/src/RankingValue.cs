/*
 * Protobuf record of one ranking row, eight fields under tags 1–8, used by both FamilyRankingValue
 * and FamilyTaskValue.
 */
using ProtoBuf;

[ProtoContract]
public class RankingValue
{
	[ProtoMember(1)]
	public int UserId;

	[ProtoMember(2)]
	public string Nickname;

	[ProtoMember(3)]
	public int Level;

	[ProtoMember(4)]
	public int Num;

	[ProtoMember(5)]
	public int Order;

	[ProtoMember(6)]
	public int AvatarID;

	[ProtoMember(7)]
	public string Huid;

	[ProtoMember(8)]
	public string Family_name;
}
