/*
 * Protobuf record of four integers, the element of FamilyTechValue.listVO.
 */
using ProtoBuf;

[ProtoContract]
public class TechValue
{
	[ProtoMember(1)]
	public int tid;

	[ProtoMember(2)]
	public int lv;

	[ProtoMember(3)]
	public int cur;

	[ProtoMember(4)]
	public int max;
}
