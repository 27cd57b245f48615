/*
 * Internal protobuf-net reply bundling an ActionResult with arrays of march lines and map tiles.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
internal class BigMapLineInfoValue
{

	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public BigMapLineListValue[] linevo;

	[ProtoMember(3)]
	public BigMapInfoListValue[] mapvo;
}
