/*
 * Protobuf weapon entry; isSelect has no tag and decodes as false.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PweaponListValue
{
	[ProtoMember(1)]
	public int item_id;//兵器ID
	[ProtoMember(2)]
	public int cost;//价格
	
	public bool isSelect;
}
