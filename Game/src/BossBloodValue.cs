/*
 * Protobuf-net message for a boss health update, with Hp, Status, a nickname and Kill_hp.
 */
using ProtoBuf;

[ProtoContract]
public class BossBloodValue {
	[ProtoMember(1)]
	public int Hp;
	[ProtoMember(2)]
	public int Status;
	[ProtoMember(3)]
	public string NickName;
	[ProtoMember(4)]
	public int Kill_hp;
}
