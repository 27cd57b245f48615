/*
 * Protobuf record of one text line and an integer time, the element of FamilyHistoryValue.listVO.
 */
using ProtoBuf;

[ProtoContract]
public class HistoryValue
{
	[ProtoMember(1)]
	public string desc;

	[ProtoMember(2)]
	public int mtime;
}
