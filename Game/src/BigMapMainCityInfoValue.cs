/*
 * Protobuf-net reply with an ActionResult and a single BigMapMainCityInfoListValue, not an array.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapMainCityInfoValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapMainCityInfoListValue listvo;
}
