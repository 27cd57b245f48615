/*
 * Protobuf record for one stone item, tags 1 to 8, with its attribute set nested at tag 8.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class StoneFuInfoVOListValue
{
	//唯一id
	[ProtoMember (1)]
	public int id;
	//物品id
	[ProtoMember (2)]
	public int itemid;
	//数量
	[ProtoMember (3)]
	public int num;
	//是否已开晶石孔(-1未开孔,0已开孔)
	[ProtoMember (4)]
	public int star;
	//将领(0系统)
	[ProtoMember (5)]
	public int heroid;
	//孔位(1-8为副石孔)(9-10为主石孔)
	[ProtoMember (6)]
	public int pos;
	[ProtoMember (7)]
	public int level;
	//属性
	[ProtoMember (8)]
	public StoneFuAttributeInfoValue att;
	
	/// <summary>
	/// mIsOpenStar and isSelect carry no tags, so decoding leaves both false.
	/// </summary>
	public bool mIsOpenStar;
	
	public bool isSelect;
}
