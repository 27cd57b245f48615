/*
 * Protobuf row for one family ranking entry, tags 1 to 6.
 */
using ProtoBuf;
using UnityEngine;
using LitJson;

[ProtoContract]
public class RankBattleTeamListValue
{
	[ProtoMember (1)]
	public string family_huId;
	//家族名称
	[ProtoMember (2)]
	public string family_name;
	//盟主名称
	[ProtoMember (3)]
	public string owname;
	//当前联盟成员数量
	[ProtoMember (4)]
	public int cur_player;
	//联盟玩家上限
	[ProtoMember (5)]
	public int max_player;
	//盟主玩家名称(支持特效)
	[ProtoMember (6)]
	public string pname;
	
	/// <summary>
	/// Untagged, so protobuf-net skips it and it stays 0 after decoding.
	/// </summary>
	public int mRanking;
}
