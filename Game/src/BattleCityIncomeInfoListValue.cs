/*
 * Protobuf-net message with three int values: IsMain, CurHour and RemainTime.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityIncomeInfoListValue {
	[ProtoMember(1)]
	public int IsMain;
	[ProtoMember(2)]
	public int CurHour;
	[ProtoMember(3)]
	public int RemainTime;
}
