/*
 * Protobuf-net queue entry; quick has no wire tag, and Clear resets all four fields.
 */
using System;
using ProtoBuf;

[ProtoContract]
public class ColdListValue
{
	[ProtoMember(1)]
	public Boolean flag;
	[ProtoMember(2)]
	public int ctime;
	[ProtoMember(3)]
	public int qid;
	public int quick=0;
	/// <summary>
	/// Sets qid, ctime and quick to zero and flag to true.
	/// </summary>
	public void Clear(){
		qid=0;
		ctime=0;
		flag=true;
		quick=0;
	}
}
