/*
 * Protobuf record for one farmland entry: owner id, nickname, family, level, location (place_id
 * string, area_id, pos) and end and protect times as ints. The type field has no ProtoMember tag,
 * so protobuf-net neither reads nor writes it and it stays null after decoding.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class FarmlandValue
{
		
	[ProtoMember (1)]
	public int user_id;
	
	[ProtoMember (2)]
	public int end_time;
	
	[ProtoMember (3)]
	public int protect_time;
		
	[ProtoMember (4)]
	public string nickname;
	
	[ProtoMember (5)]
	public string family_name;
	
	[ProtoMember (6)]
	public int level;
	
	[ProtoMember (7)]
	public string place_id;
	
	[ProtoMember (8)]
	public int area_id;
	
	[ProtoMember (9)]
	public int pos;
	
	[ProtoMember (10)]
	public string huid;
	
	//占地类型
	public string type;
}
