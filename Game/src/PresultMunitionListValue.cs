/*
 * Protobuf response: an ActionResult plus an array of PmunitionValue entries.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PresultMunitionListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public PmunitionValue[] listvo;	//物品列表
}
