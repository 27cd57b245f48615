/*
 * Protobuf-net message for one ranking row, holding a nickname and a number.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityRankingInfoListValue {
    [ProtoMember(1)]
    public string Nickname;
	[ProtoMember(2)]
	public int Num;
}
