/*
 * Protobuf account record nested in LoginValue at tag 2, with twelve fields covering channel,
 * server, user and third-party identity. The user_id sign matters: negative values mark an account
 * without a character. Flags such as p_status, is_ios_version and is_ios_update are ints.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class UdidValue
{
	//渠道标识
	[ProtoMember (1)]
	public string type;
	//同个渠道的登录方式
	[ProtoMember (2)]
	public int status;
	//区服id
	[ProtoMember (3)]
	public int server_id;
	//玩家id 小于0的为没有角色
	[ProtoMember (4)]
	public int user_id;
	//账户名
	[ProtoMember (5)]
	public string user_name;
	//账户昵称
	[ProtoMember (6)]
	public string p_name;
	//第三方id
	[ProtoMember (7)]
	public string p_uid;
	//第三方授权状态
	[ProtoMember (8)]
	public int p_status;
	//ios审核
	[ProtoMember (9)]
	public int is_ios_version;
	//更新类型
	[ProtoMember (10)]
	public int is_ios_update;
	//跳转地址
	[ProtoMember (11)]
	public string is_ios_url;
	//密钥
	[ProtoMember (12)]
	public string check_key;
}
