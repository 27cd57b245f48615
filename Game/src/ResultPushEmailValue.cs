/*
 * Protobuf push message carrying an unread total, PushEmailValue entries and one full EmailValue
 * at tag 3.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class ResultPushEmailValue
{
	[ProtoMember (1)]
	public int total;//未读邮件数量
	
	[ProtoMember (2)]
	public PushEmailValue[] pushEmail;//显示的邮件内容
	
	[ProtoMember (3)]
	public EmailValue email;
}
