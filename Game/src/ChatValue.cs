using UnityEngine;
using ProtoBuf;

/// <summary>
/// This is one chat message. The last three fields have no ProtoMember and are local state only.
/// </summary>
[ProtoContract]
public class ChatValue
{
	[ProtoMember(1)]
	public int channelId;
	[ProtoMember(2)]
	public string specilId;
	[ProtoMember(3)]
	public string msg;
	[ProtoMember(4)]
	public int playerId;
	[ProtoMember(5)]
	public string playerName; //昵称
	[ProtoMember(6)]
	public string tname; //头衔
	[ProtoMember(7)]
	public string pname; //战区
	[ProtoMember(8)]
	public ChatDataValue data;
	[ProtoMember(9)]
	public string showinfo; //显示信息
	[ProtoMember(10)]
	public string language; //语言
	[ProtoMember(11)]
	public int ischange;
	
	/// <summary>
	/// The default -1 means no list index has been assigned yet.
	/// </summary>
	public int index = -1;
	/// <summary>
	/// The default 1 means "sending" for a message the client created. Any later status values are
	/// set elsewhere.
	/// </summary>
	public int status = 1; //1：发送中
	public string translate;

	/// <summary>
	/// status values once shown: the message as sent, or its translation.
	/// </summary>
	public const int SHOW_SRC = 2;
	public const int SHOW_TARGET = 3;
}
