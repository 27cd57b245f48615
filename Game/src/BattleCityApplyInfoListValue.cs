/*
 * Protobuf-net message that holds two lists of BattleCityApplyInfoBaseValue applicants plus a
 * DownTime counter.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityApplyInfoListValue {
	[ProtoMember(1)]
	public BattleCityApplyInfoBaseValue[] FirstBattleList;
	[ProtoMember(2)]
	public BattleCityApplyInfoBaseValue[] TwoBattleList;
	[ProtoMember(3)]
	public int DownTime;
}
