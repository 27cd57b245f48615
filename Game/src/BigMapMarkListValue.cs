/*
 * Protobuf-net reply with an ActionResult and an array of BigMapMarkValue marks.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapMarkListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapMarkValue[] listvo;
}
