/*
 * Protobuf-net message pairing ids with a Sign_array of RankingValue entries.
 */
using ProtoBuf;

[ProtoContract]
public class CircleValue {
	[ProtoMember(1)]
	public int Id;
	[ProtoMember(2)]
	public int Family_id;
	[ProtoMember(3)]
	public RankingValue[] Sign_array;
}
