/*
 * Protobuf-net reply listing royal-city title holders, each with a titleId, identity, family,
 * level and avatar. BigMapWangChengTitleValue is a local wrapper joining one holder with its
 * XmlTitle record.
 */
using UnityEngine;
using ProtoBuf;

/// <summary>
/// 王城称号信息
/// </summary>
[ProtoContract]
public class BigMapWangChengTitleInfoValue 
{
	[ProtoMember(1)]
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BigMapWangChengTitleListValue[] listvo;
}

[ProtoContract]
public class BigMapWangChengTitleListValue
{
	[ProtoMember(1)]
	public int titleId;
	[ProtoMember(2)]
	public int userId;
	[ProtoMember(3)]
	public string nickname;
	[ProtoMember(4)]
	public int familyId;
	[ProtoMember(5)]
	public string familyName;
	[ProtoMember(6)]
	public string huid;
	[ProtoMember(7)]
	public int level;
	[ProtoMember(8)]
	public int avatarID;
	[ProtoMember(9)]
	public string pname;
}

public class BigMapWangChengTitleValue
{
	public XmlTitle xml;
	public BigMapWangChengTitleListValue value;
	/// <summary>
	/// Starts false, and nothing in this class sets it, so whoever builds the wrapper decides.
	/// </summary>
	public bool isKing = false;
}
