using UnityEngine;
using ProtoBuf;

/// <summary>
/// This holds the owner details of one player's main city at x,y.
/// </summary>
[ProtoContract]
public class BigMapMainCityInfoListValue  
{
	//主城
	[ProtoMember(1)]
	public int x;//x坐标
	[ProtoMember(2)]
	public int y;//y坐标
	[ProtoMember(3)]
	public int userid;//主城userid
	[ProtoMember(4)]
	public string nickname;//昵称
	[ProtoMember(5)]
	public int familyid;//家族ID
	[ProtoMember(6)]
	public string familyName;//家族名
	[ProtoMember(7)]
	public string huid ;//huid
}
