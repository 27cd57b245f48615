/*
 * Protobuf response pairing an ActionResult at tag 1 with a HeroBattleRealValue at tag 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class CheckHeroDataValue
{
	[ProtoMember (1)]
	public ActionResult actionResult;
	
	[ProtoMember (2)]
	public HeroBattleRealValue data;
}
