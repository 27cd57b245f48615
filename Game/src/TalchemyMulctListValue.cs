/*
 * Protobuf-net reply with an action result, three counts and a list, where B_count takes tag 5
 * after the list.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class TalchemyMulctListValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int F_count;
	[ProtoMember(3)]
	public int M_count;
	[ProtoMember(4)]
	public TalchemyMulctListListValue[] List_vo;
	[ProtoMember(5)]
	public int B_count;
}
