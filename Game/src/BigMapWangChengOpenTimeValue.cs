/*
 * Protobuf-net reply with an ActionResult and an array of entries, each holding cityStatus,
 * timeDown and timeEnd, the trio also found on BigMapWangChengInfoValue.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapWangChengOpenTimeValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapWangChengOpenTimeListValue[] listvo;
}

[ProtoContract]
public class BigMapWangChengOpenTimeListValue
{
	[ProtoMember(1)]
	public int cityStatus;
	[ProtoMember(2)]
	public int timeDown;
	[ProtoMember(3)]
	public int timeEnd;
}
