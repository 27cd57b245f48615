/*
 * Protobuf-net reply pairing an ActionResult with an array of BigMapBuffValue entries.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapBuffListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public BigMapBuffValue[] listvo;
}
