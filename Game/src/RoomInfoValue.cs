/*
 * Protobuf-net messages for a room battle. RoomBattleFightValue wraps an action result, the room
 * and a battle key. The room holds two user arrays, big-process entries and round entries, plus a
 * win value. Each big-process entry pairs users with battle info again.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class RoomBattleBigProcessValue
{
	[ProtoMember(1)]//标识
	public UserInfoValue[] userInfo;
	[ProtoMember(2)]
	public BattleInfoValue battleInfo;
}
[ProtoContract]//注意这里。
public class RoomBattleFightValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public RoomInfoValue roomInfo;
	[ProtoMember(3)]
	public string battle_key;
}
[ProtoContract]//注意这里。
public class RoomBattleRoundInfoValue
{
	/// <summary>
	/// Tags and types match BattleRoundInfoValue field for field, so bytes written as one decode as
	/// the other.
	/// </summary>
	[ProtoMember(1)]//标识
	public UserInfoValue[] userinfo;
	[ProtoMember(2)]
	public string battleKey;
	[ProtoMember(3)]
	public int winSide;
}
[ProtoContract]//注意这里。
public class RoomInfoValue
{
	[ProtoMember(1)]//标识
	public UserInfoValue[] akInfo;
	[ProtoMember(2)]
	public UserInfoValue[] dfInfo;
	[ProtoMember(3)]
	public RoomBattleBigProcessValue[] battleBigProcess;
	/// <summary>
	/// The room's round list is typed as BattleRoundInfoValue, not RoomBattleRoundInfoValue.
	/// </summary>
	[ProtoMember(4)]
	public BattleRoundInfoValue[] battleRoundInfo;
	[ProtoMember(5)]
	public int win;
}
[ProtoContract]//注意这里。
public class RoomUserInfoValue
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
