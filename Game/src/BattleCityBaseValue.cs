/*
 * Protobuf-net message that pairs a city id with an int flag.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityBaseValue {
	[ProtoMember(1)]
	public int Cityid;
	[ProtoMember(2)]
	public int Cityflag;
}
