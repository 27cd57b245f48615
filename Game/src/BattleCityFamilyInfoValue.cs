/*
 * Protobuf-net message naming a family, as in BattleCityFamilyInfoBaseValue, plus Num and AttNum
 * counters.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityFamilyInfoValue {
	[ProtoMember(1)]
	public string Family_huId;
	[ProtoMember(2)]
	public string Family_name;
	[ProtoMember(3)]
	public int Num;
	[ProtoMember(4)]
	public int AttNum;
}
