/*
 * Protobuf-net message for a city war view that combines city info, the two opposing families and
 * a list of families.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityWarInfoListValue {
	[ProtoMember(1)]
	public BattleCityBaseValue[] CityInfo;
	[ProtoMember(2)]
	public BattleCityFamilyInfoValue AkList;
	[ProtoMember(3)]
	public BattleCityFamilyInfoValue DfList;
	[ProtoMember(4)]
	public BattleCityFamilyInfoValue[] Flist;
	[ProtoMember(5)]
	public int CurOrder;
	[ProtoMember(6)]
	public int TimeDown;
}
