/*
 * Protobuf-net types for royal-city rallies. BigMapWangChengArmyValue replies with rally
 * summaries, each a BigMapWangChengAssemblyValue with attacker and defender identities, troop
 * counts, timing and coordinates. BigMapWangChengAssembllyArmyInfoValue replies with detail
 * entries, each pairing one summary with its army queues and a troop count.
 * BigMapWangChengAssemblyQueueValue is a local, non-serialized wrapper that flags a queue as the
 * master's.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapWangChengArmyValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapWangChengAssemblyValue[] listvo;
}

[ProtoContract]
public class BigMapWangChengAssemblyValue
{
	[ProtoMember(1)]
	public int akUserId;//userid
	[ProtoMember(2)]
	public string akNickname;//昵称
	[ProtoMember(3)]
	public int akFamilyId;//家族id
	[ProtoMember(4)]
	public string akFamilyName;//家族名
	[ProtoMember(5)]
	public string akHuid;//huid
	[ProtoMember(6)]
	public int armyCur;//军队
	[ProtoMember(7)]
	public int armyMax;//军队上限
	[ProtoMember(8)]
	public int timeDown;//集结倒计时
	[ProtoMember(9)]
	public int stype;//状态 1集结中 2发兵 3已取消
	[ProtoMember(10)]
	public int dfUserId;//防御方userId
	[ProtoMember(11)]
	public string dfNickname;//防御方昵称
	[ProtoMember(12)]
	public int dfFamilyId;
	[ProtoMember(13)]
	public string dfFamilyName;
	[ProtoMember(14)]
	public string dfHuid;
	[ProtoMember(15)]
	public int akAvatarID;
	[ProtoMember(16)]
	public int dfAvatarID;
	[ProtoMember(17)]
	public int stime;//开始时间
	[ProtoMember(18)]
	public int etime;//结束时间
	[ProtoMember(19)]
	public int reduceTime;//缩减时间
	/// <summary>
	/// Attacker fields carry the ak prefix and defender fields the df prefix, so the attacker
	/// stands at akx/aky and the defender at dfx/dfy.
	/// </summary>
	[ProtoMember(20)]
	public int akx;//集结方坐标
	[ProtoMember(21)]
	public int aky;
	[ProtoMember(22)]
	public int dfx;//防守方坐标
	[ProtoMember(23)]
	public int dfy;
	[ProtoMember(24)]
	public string akPname;
	[ProtoMember(25)]
	public string dfPname;
	[ProtoMember(26)]
	public int cityType; //城市类型,两位数,用来区分NPC城市
}

[ProtoContract]
public class BigMapWangChengAssembllyArmyInfoValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapWangChengAssemblyListValue[] listvo;
}

[ProtoContract]
public class BigMapWangChengAssemblyListValue
{
	/// <summary>
	/// SponsorList holds a single rally summary, not a list, despite its name.
	/// </summary>
	[ProtoMember(1)]
	public BigMapWangChengAssemblyValue SponsorList;
	[ProtoMember(2)]
	public BigMapArmyQueueValue[] listvo;
	[ProtoMember(3)]
	public BigMapWangchengArmyNumValue armyNum;
}

[ProtoContract]
public class BigMapWangchengArmyNumValue
{
	[ProtoMember(1)]
	public int armyCur;
	[ProtoMember(2)]
	public int armyMax;
}

public class BigMapWangChengAssemblyQueueValue
{
	public BigMapArmyQueueValue queue;
	public bool isMaster;
}
