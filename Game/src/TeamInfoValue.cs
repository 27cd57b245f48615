/*
 * Protobuf-net messages for a team battle. TeamBattleFightValue carries an action result, the team
 * info and a battle key. TeamInfoValue splits each side into three user groups plus one special
 * user, and adds union names, four channel arrays, round entries and two win values. UserInfoValue
 * is the per-player record that the groups use.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class TeamBattleFightValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TeamInfoValue teamInfo;
	[ProtoMember(3)]
	public string battle_key;
}
[ProtoContract]//注意这里。
public class TeamInfoValue
{
	[ProtoMember(1)]//标识
	public UserInfoValue[] akInfoOne;
	[ProtoMember(2)]
	public UserInfoValue[] akInfoTwo;
	[ProtoMember(3)]
	public UserInfoValue[] akInfoThree;
	/// <summary>
	/// A single user rather than an array, unlike the three group fields beside it.
	/// </summary>
	[ProtoMember(4)]
	public UserInfoValue akSpecial;
	[ProtoMember(5)]
	public UserInfoValue[] dfInfoOne;
	[ProtoMember(6)]
	public UserInfoValue[] dfInfoTwo;
	[ProtoMember(7)]
	public UserInfoValue[] dfInfoThree;
	[ProtoMember(8)]
	public UserInfoValue dfSpecial;
	[ProtoMember(9)]
	public string akUnionName;
	[ProtoMember(10)]
	public string akFamilyHuId;
	[ProtoMember(11)]
	public string dfUnionName;
	[ProtoMember(12)]
	public string dfFamilyHuId;
	[ProtoMember(13)]
	public ChannelInfoValue[] channelOne;
	[ProtoMember(14)]
	public ChannelInfoValue[] channelTwo;
	[ProtoMember(15)]
	public ChannelInfoValue[] channelThree;
	[ProtoMember(16)]
	public ChannelInfoValue[] channelSpecial;
	/// <summary>
	/// The team's round list reuses BattleRoundInfoValue.
	/// </summary>
	[ProtoMember(17)]
	public BattleRoundInfoValue[] battleRoundInfo;
	[ProtoMember(18)]
	public int win;
	[ProtoMember(19)]
	public int winSpecial;
}
/// <summary>
/// Tags and types match RoomUserInfoValue field for field.
/// </summary>
[ProtoContract]//注意这里。
public class UserInfoValue
{
	[ProtoMember(1)]//标识
	public string serverid;
	[ProtoMember(2)]
	public string userid;
	[ProtoMember(3)]
	public string nickName;
	[ProtoMember(4)]
	public string accountid;
	[ProtoMember(5)]
	public int pos;
	[ProtoMember(6)]
	public int tid;
	[ProtoMember(7)]
	public int heroId;
	[ProtoMember(8)]
	public int winning;
}
