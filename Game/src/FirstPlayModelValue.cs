/*
 * Protobuf pair of model and flag ints, nested in PlayerValue at tag 14.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class FirstPlayModelValue
{
	[ProtoMember (1)]
	public int model;
	
	[ProtoMember (2)]
	public int flag;
}
