/*
 * Protobuf record combining one TempleInfoValue, four integers and a TempleEventLogValue array;
 * FamilyTempleValue carries it under tag 2.
 */
using ProtoBuf;

[ProtoContract]
public class TempleValue
{
	[ProtoMember(1)]
	public TempleInfoValue Info;

	[ProtoMember(2)]
	public int FamilyBoxNum;

	[ProtoMember(3)]
	public int BoxNum;

	[ProtoMember(4)]
	public TempleEventLogValue[] EventLogList;

	[ProtoMember(5)]
	public int Donated;

	[ProtoMember(6)]
	public int BoxTime;
}
