/*
 * Protobuf-net message combining a CityInfo array with a Flist of BattleCityWarOrderInfoValue rows
 * and CurOrder.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityWarOrderListValue {
	[ProtoMember(1)]
	public BattleCityBaseValue[] CityInfo;
	[ProtoMember(2)]
	public BattleCityWarOrderInfoValue[] Flist;
	[ProtoMember(3)]
	public int CurOrder;
}
