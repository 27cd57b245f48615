/*
 * Protobuf-net message that pairs a City_id with a Red int value.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityRedPointListValue {
	[ProtoMember(1)]
	public int City_id;
	[ProtoMember(2)]
	public int Red;
}
