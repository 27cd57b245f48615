/*
 * Protobuf response: an ActionResult plus an EmailTypeValue array at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class ResultEmailVaule
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	
	[ProtoMember (2)]
	public EmailTypeValue[] allEmailData;
}
