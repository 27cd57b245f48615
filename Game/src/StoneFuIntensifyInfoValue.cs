/*
 * Protobuf response: an ActionResult, then an int count and a StoneFuAttributeInfoValue at tags 2
 * and 3.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class StoneFuIntensifyInfoValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	//强化成功次数
	[ProtoMember (2)]
	public int intensifySuc;
	//强化后属性
	[ProtoMember (3)]
	public StoneFuAttributeInfoValue list_vo;
}
