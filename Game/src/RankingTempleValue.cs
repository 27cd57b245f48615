/*
 * Protobuf record of one family ranking row, six fields under tags 1–6, the element of
 * ResultTempleRankingValue.Temple_list.
 */
using ProtoBuf;

[ProtoContract]
public class RankingTempleValue
{
	[ProtoMember(1)]
	public int Family_id;

	[ProtoMember(2)]
	public string Family_name;

	[ProtoMember(3)]
	public int Level;

	[ProtoMember(4)]
	public int Num;

	[ProtoMember(5)]
	public int Order;

	[ProtoMember(6)]
	public string Huid;
}
