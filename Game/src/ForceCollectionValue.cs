/*
 * Protobuf record of two integers and two strings, nested in PresultForceCollectionValue under tag
 * 2.
 */
using ProtoBuf;

[ProtoContract]
public class ForceCollectionValue
{
	[ProtoMember(1)]
	public int proc;

	[ProtoMember(2)]
	public int level;

	[ProtoMember(3)]
	public string rate;

	[ProtoMember(4)]
	public string time_str;
}
