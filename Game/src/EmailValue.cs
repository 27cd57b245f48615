/*
 * Protobuf message for one mail item, tags 1 to 18 in declaration order. Yes/no states such as
 * have_file, get_file, unread, del and is_friend travel as ints, not bools, so callers compare
 * numbers. Attachments arrive as a CommonRewardValue array and time is a plain int.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class EmailValue
{
	//邮件ID
	[ProtoMember (1)]
	public int id;
	//邮件类型ID
	[ProtoMember (2)]
	public int tid;
	//接收者ID
	[ProtoMember (3)]
	public int to_id;
	//发送者ID
	[ProtoMember (4)]
	public int from_id;
	//接收者名称
	[ProtoMember (5)]
	public string to_user;
	//发送者名称
	[ProtoMember (6)]
	public string from_user;
	//主标题
	[ProtoMember (7)]
	public string title;
	//显示用的内容
	[ProtoMember (8)]
	public string content;
	//发送时间
	[ProtoMember (9)]
	public int time;
	//战报内容
	[ProtoMember (10)]
	public string fight_key;
	//邮件类型（1战报2系统3玩家4家族）
	[ProtoMember (11)]
	public int type;
	//是否包含消息
	[ProtoMember (12)]
	public int have_file;
	//附加的内容
	[ProtoMember (13)]
	public CommonRewardValue[] file_content;
	//是否已经领取附件内容
	[ProtoMember (14)]
	public int get_file;
	//是否未读
	[ProtoMember (15)]
	public int unread;
	//是否删除
	[ProtoMember (16)]
	public int del;    
	//是否是好友
	[ProtoMember (17)]
	public int is_friend;
	/// <summary>
	/// Tag 18 nests battle details as a MapEmailValue, apart from the fight_key string at tag 10.
	/// </summary>
	[ProtoMember (18)]
	public MapEmailValue battle_content;
}
