/*
 * Protobuf response: an ActionResult followed by a PweaponListValue array at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PresultWeaponListValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	
	[ProtoMember(2)]
	public PweaponListValue[] listvo;	//兵器列表
}
