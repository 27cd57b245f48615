/*
 * Protobuf attribute set: one main StoneFuAttributeInfoListValue plus an array of secondary ones.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class StoneFuAttributeInfoValue
{
	[ProtoMember (1)]
	public StoneFuAttributeInfoListValue main;
	//相生或相克的属性
	[ProtoMember (2)]
	public StoneFuAttributeInfoListValue[] two;
}
