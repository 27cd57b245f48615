/*
 * Protobuf-net map bookmark: a coordinate pair, family and player names, a custom name, an integer
 * type and a modification time.
 */
using UnityEngine;
using ProtoBuf;

[ProtoContract]
public class BigMapMarkValue
{
	[ProtoMember(1)]
	public int x;//x坐标
	[ProtoMember(2)]
	public int y;//y坐标
	[ProtoMember(3)]
	public string family_name;//家族名
	[ProtoMember(4)]
	public string nickname;//昵称
	[ProtoMember(5)]
	public string gname;//自定义名称
	[ProtoMember(6)]
	public int type;//类型
	[ProtoMember(7)]
	public int mtime;//修改时间
}
