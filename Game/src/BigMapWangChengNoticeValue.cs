/*
 * Protobuf-net notice with an integer status and text content.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapWangChengNoticeValue
{
	[ProtoMember(1)]
	public int status ;
	[ProtoMember(2)]
	public string content ;
}
