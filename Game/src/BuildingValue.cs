/*
 * Protobuf-net building entry with integer fields bid, clv, money, ptime and broken.
 */
using ProtoBuf;

[ProtoContract]
public class BuildingValue
{
	[ProtoMember(1)]
	public int bid;
	[ProtoMember(2)]
	public int clv;
	[ProtoMember(3)]
	public int money;
	[ProtoMember(4)]
	public int ptime;
	[ProtoMember(5)]
	public int broken ;
}
