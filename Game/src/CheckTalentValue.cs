/*
 * Protobuf message pairing a talent id with its rate, at tags 1 and 2.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class CheckTalentValue
{
	[ProtoMember (1)]
	public int talent_id;
	
	[ProtoMember (2)]
	public int talent_rate;
}
