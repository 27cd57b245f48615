/*
 * Protobuf-net entry with an integer type plus cur and max counts.
 */
using ProtoBuf;

[ProtoContract]
public class FreeBuildActionListValue
{
	[ProtoMember(1)]
	public int type;
	[ProtoMember(2)]
	public int cur;
	[ProtoMember(3)]
	public int max;
	
	
}
