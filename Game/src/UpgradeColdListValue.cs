/*
 * Protobuf-net upgrade queue entry. It repeats ColdListValue's flag, ctime and qid and adds btype,
 * lv, stype, num and quick, which is a tagged field here.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class UpgradeColdListValue
{
	[ProtoMember(1)]
	public Boolean flag;
	[ProtoMember(2)]
	public int ctime;
	[ProtoMember(3)]
	public int qid;
	[ProtoMember(4)]
	public int btype;
	[ProtoMember(5)]
	public int lv;
	[ProtoMember(6)]
	public int quick;
	[ProtoMember(7)]
	public int stype; //类型 0-建筑,1-科技
	[ProtoMember(8)]
	public int num; //数量,科技会用到此字段
}
