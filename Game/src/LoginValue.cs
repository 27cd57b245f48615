/*
 * Protobuf login response: ActionResult at tag 1 and UdidValue account info at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class LoginValue
{
	[ProtoMember (1)]
	public ActionResult actionResult; 
	
	[ProtoMember (2)]
	public UdidValue info;
}
