using UnityEngine;
using ProtoBuf;

/// <summary>
/// This is one march line from (sx,sy) to (ex,ey). With stime and etime it gives the progress; for
/// example, with stime 100, etime 200 and now 150, the march is halfway.
/// </summary>
[ProtoContract]
public class BigMapLineListValue
{
	//大地图线路信息
	[ProtoMember(1)]
	public int sx; //起点X
	[ProtoMember(2)]
	public int sy; //起点Y
	[ProtoMember(3)]
	public int ex; //终点X
	[ProtoMember(4)]
	public int ey; //终点Y
	[ProtoMember(5)]
	public int stime; //开始时间
	[ProtoMember(6)]
	public int etime; //结束时间
	/// <summary>
	/// This is a second time value sent alongside stime and etime. The code here does not show how
	/// it combines with them.
	/// </summary>
	[ProtoMember(7)]
	public int reduceTime; //减少时间
	[ProtoMember(8)]
	public int userid; //玩家ID
	[ProtoMember(9)]
	public int familyid; //家族ID
	[ProtoMember(10)]
	public string eventid; //事件ID
	[ProtoMember(11)]
	public int move_type; //行军类型 1、外出 2、返回
	[ProtoMember(12)]
	public int toUserid; //去往的玩家
	[ProtoMember(13)]
	public int routeType; //路径类型 1. 普通路径 2. 首都路径 3. 王城路径
	[ProtoMember(14)]
	public string nickname;//昵称
	[ProtoMember(15)]
	public string familyname;//家族名
	/// <summary>
	/// Once the server time passes this value, the recall option must be refused or hidden.
	/// </summary>
	[ProtoMember(16)]
	public int callbackTime; // 时间点,超过这个时间是不允许召回的
	[ProtoMember(17)]
	public BigMapSoldierInfoValue[] soldiers;	
	[ProtoMember(18)]
	public int toFamilyid; //被攻打的家族ID
}
