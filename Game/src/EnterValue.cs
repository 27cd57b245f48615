/*
 * Protobuf response pairing an ActionResult with the PlayerValue at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class EnterValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	
	[ProtoMember (2)]
	public PlayerValue playerVO;
}
