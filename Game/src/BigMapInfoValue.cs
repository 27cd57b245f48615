/*
 * Protobuf-net reply carrying an ActionResult and an array of BigMapInfoListValue tiles.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapInfoValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapInfoListValue[] listvo;
}
