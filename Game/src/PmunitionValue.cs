/*
 * Protobuf entry of two ints, tags 1 and 2, used in PresultMunitionListValue arrays.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class PmunitionValue
{
	[ProtoMember (1)]
	public int item_id; //物品id
	[ProtoMember (2)]
	public int order_id;//物品在列表中的位置
}
