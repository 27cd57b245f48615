/*
 * Protobuf response pairing an ActionResult with a single int trade value.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PresultTradeValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	
	[ProtoMember(2)]
	public int trade;	//交易比率
}
