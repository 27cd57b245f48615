/*
 * Protobuf-net message for one side's user in a battle: server and user ids, nickname, level, head
 * id, family name, power, huid and fateinfo integers.
 */
using ProtoBuf;
using UnityEngine;

[ProtoContract]
public class BattleUserInfoValue {
	[ProtoMember (1)]
	public string serverid;
	[ProtoMember (2)]
	public string userid;
	[ProtoMember (3)]
	public string nickName;
	[ProtoMember (4)]
	public int level;
	[ProtoMember (5)]
	public int headid;
	[ProtoMember (6)]
	public string familyName;
	[ProtoMember (7)]
	public int power;
	[ProtoMember (8)]
	public string huid;
	[ProtoMember (9)]
	public int[] fateinfo;
}
