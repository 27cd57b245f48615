/*
 * Protobuf-net reply types for royal-city and mine timing. The outer reply wraps one
 * BigMapMineInfoAndWangChengValue, which holds an array of per-site BigMapMineInfoValue entries
 * and one BigMapMineDtimeValue time window.
 */
using UnityEngine;
using ProtoBuf;

/// <summary>
/// 大地图王城矿点信息
/// <remarks>
/// ps:只需要返回开战中的王城信息，没有为空
/// </remarks>
/// </summary>
[ProtoContract]
public class BigMapMineInfoAndWangChengInfoValue 
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapMineInfoAndWangChengValue listvo;
}

[ProtoContract]
public class BigMapMineInfoAndWangChengValue
{
	/// <summary>
	/// Each element is a BigMapMineInfoValue carrying stype, mineId, position, a start and end
	/// time, and the war status.
	/// </summary>
	[ProtoMember(1)]
	public BigMapMineInfoValue[] wangChengInfo;
	[ProtoMember(2)]
	public BigMapMineDtimeValue mineDtimeInfo;
}

[ProtoContract]
public class BigMapMineInfoValue
{
	[ProtoMember(1)]
	public int stype;
	[ProtoMember(2)]
	public int mineId;
	[ProtoMember(3)]
	public int x;
	[ProtoMember(4)]
	public int y;
	[ProtoMember(5)]
	public int timeStart;
	[ProtoMember(6)]
	public int timeEnd;
	[ProtoMember(7)]
	public int wangchengStatus;//	王城是否开战 1 开战 0 不开战
}

[ProtoContract]
public class BigMapMineDtimeValue
{
	[ProtoMember(1)]
	public int stype;
	[ProtoMember(2)]
	public int timeStart;
	[ProtoMember(3)]
	public int timeEnd;
}
