/*
 * Protobuf-net buff entry: an id, two integer timestamps and an integer is_newer flag.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapBuffValue
{
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public int ctime;
	[ProtoMember(3)]
	public int etime;
	[ProtoMember(4)]
	public int is_newer ;
}
