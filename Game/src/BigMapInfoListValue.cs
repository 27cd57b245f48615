/*
 * Protobuf-net record for one map tile: coordinates, land and belong types, and a detail object
 * for each kind of occupant. It also has two flags without ProtoMember tags, which protobuf-net
 * does not fill.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapInfoListValue  
{
	//大地图地块信息
	[ProtoMember(1)]
	public int x;//x坐标
	[ProtoMember(2)]
	public int y;//y坐标
	[ProtoMember(3)]
	public int land_type;//地块类型  0：普通 1：鱼群
	[ProtoMember(4)]
    public int belong_type;//func_building信息  0：玩家 1：魔物 2：资源 3：超级资源点 4：建筑 5: 活动
	[ProtoMember(5)]
    public BigMapUserInfoValue userInfo;//玩家信息
    [ProtoMember(6)]
    public BigMapMonsterInfoValue monsterInfo;//魔物信息
    [ProtoMember(7)]
    public BigMapResourcesInfoValue resourcesInfo;//资源点信息
    [ProtoMember(8)]
	public BigMapWangChengInfoValue wangchengInfo;//王城
    [ProtoMember(9)]
    public BigMapSupermineInfoValue superMineInfo;//超级矿点
	
	//本地派生属性
	public bool isEmpty = true ;
	/// <summary>
	/// Copy leaves this flag alone, so a reused tile keeps its earlier isDelete value.
	/// </summary>
	public bool isDelete = false;
	
	/// <summary>
	/// Overwrites each tagged field from value and sets isEmpty to false. The detail objects are
	/// assigned by reference, so both tiles share them afterwards, and a null value throws.
	/// </summary>
	public void Copy(BigMapInfoListValue value)
	{
		x = value.x;
		y = value.y;
		land_type = value.land_type;
		belong_type = value.belong_type;
		userInfo = value.userInfo;
		monsterInfo = value.monsterInfo;
		resourcesInfo = value.resourcesInfo;
		wangchengInfo = value.wangchengInfo;
        superMineInfo = value.superMineInfo;
		isEmpty = false;
	}
}
