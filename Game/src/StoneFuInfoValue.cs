/*
 * Protobuf response: an ActionResult plus the StoneFuInfoVOListValue array at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class StoneFuInfoValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	
	[ProtoMember (2)]
	public StoneFuInfoVOListValue[] list_vo;
}
