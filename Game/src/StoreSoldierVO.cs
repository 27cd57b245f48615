/*
 * Protobuf reply for stored soldiers: an ActionResult, entries each holding sid, num and op, plus
 * ctime and ctype integers.
 */
using ProtoBuf;
using ProtoBuf.Meta;

[ProtoBuf.ProtoContract]
public class PresultStoreSoldierListVO
{
	[ProtoBuf.ProtoMember (1)]
	public ActionResult actionResult;
	[ProtoBuf.ProtoMember (2)]
	public StoreSoldierListVO[] listvo;
	[ProtoBuf.ProtoMember(3)]
	public int ctime;
	[ProtoBuf.ProtoMember(4)]
	public int ctype;
}



[ProtoBuf.ProtoContract]
public class StoreSoldierListVO
{
	[ProtoBuf.ProtoMember (1)]
	public int sid;
	[ProtoBuf.ProtoMember (2)]
	public int num;
	[ProtoBuf.ProtoMember(3)]
	public int op;
}
