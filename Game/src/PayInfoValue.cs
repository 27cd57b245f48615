/*
 * Protobuf-net message for one payment option; pid and pay_money are strings, while cid and
 * pay_gold are ints.
 */
using ProtoBuf;

[ProtoContract]
public class PayInfoValue  {
	[ProtoMember(1)]
	public int cid;
	[ProtoMember(2)]
	public string pid;
	[ProtoMember(3)]
	public string pay_money;
	[ProtoMember(4)]
	public int pay_gold;
}
