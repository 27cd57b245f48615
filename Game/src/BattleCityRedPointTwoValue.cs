/*
 * Protobuf-net message that holds two arrays of BattleCityRedPointListValue entries, keyed per
 * city.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityRedPointTwoValue {
	[ProtoMember(1)]
	public BattleCityRedPointListValue[] Red_joinBattle;
	[ProtoMember(2)]
	public BattleCityRedPointListValue[] Red_income;
}
