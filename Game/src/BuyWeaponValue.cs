/*
 * Protobuf message of two ints, tag 1 the item id and tag 2 the count.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class BuyWeaponValue
{
	[ProtoMember (1)]
	public int item_id; //物品ID
	
	[ProtoMember (2)]
	public int num;	//物品数量
}
