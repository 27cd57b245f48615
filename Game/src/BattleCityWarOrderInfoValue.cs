/*
 * Protobuf-net message for one order row, with a nickname and a number.
 */
using ProtoBuf;

[ProtoContract]
public class BattleCityWarOrderInfoValue {
	[ProtoMember(1)]
    public string Nickname;
	[ProtoMember(2)]
	public int Num;
}
