/*
 * Protobuf-net reply with an ActionResult and one royal-city notice.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapWangChengNoticeInfoValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	
	[ProtoMember(2)]
	public BigMapWangChengNoticeValue notice;
}
