/*
 * Protobuf-net replies and records for a team treasure map, plus plain client-side holders.
 * TreasureMapRoomValue wraps room data, which pairs member records with one team record.
 * TreasureMapOpenValue returns item entries, and TreasureMapBattleValue wraps a battle map result.
 * The holders without attributes, for a position change with a Unity Transform, push-friend data
 * and a selectable key/value pair, are filled by their constructors or by direct field writes.
 */
using ProtoBuf;
using UnityEngine;
using System.Collections.Generic;

[ProtoContract]//注意这里。
public class TreasureMapBattleValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public BattleMapResultValue data;
}


public class TreasureMapChangePosValue
{
	public TreasureMapChangePosValue(Transform trans,int userId,int pos)
	{
		this.trans = trans;
		this.userId = userId;
		this.pos = pos;
	}
	public Transform trans;
	public int userId;
	public int pos;
}

[ProtoContract]//注意这里。
public class TreasureMapDataValue
{
	[ProtoMember(1)]//标识
	public int ID;
	[ProtoMember(2)]
	public int itemID;
	[ProtoMember(3)]
	public int Num;
}

public class TreasureMapMapValue
{
	/// <summary>
	/// Key and value of one entry, with isSelect marking whether it is chosen.
	/// </summary>
	public KeyValuePair<int,int> value;
	public bool isSelect;
}

[ProtoContract]//注意这里。
public class TreasureMapOpenValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TreasureMapDataValue[] data;
}

public class TreasureMapPushFriendValue
{
	public TreasureMapPushFriendValue(string team_key,string nickname,int hoard_id)
	{
		this.team_key = team_key;
		this.nickname = nickname;
		this.hoard_id = hoard_id;
	}
	public string team_key;
	public string nickname;
	public int hoard_id;
}

[ProtoContract]//注意这里。
public class TreasureMapRoomDataValue
{
	/// <summary>
	/// Member records of the room, each with a position and a leader value.
	/// </summary>
	[ProtoMember(1)]//标识
	public TreasureMapUserValue[] userInfo;
	[ProtoMember(2)]
	public TreasureMapTeamValue teamInfo;
}

[ProtoContract]//注意这里。
public class TreasureMapRoomValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TreasureMapRoomDataValue data;
}

[ProtoContract]//注意这里。
public class TreasureMapTeamValue
{
	[ProtoMember(1)]//标识
	public int cur_num;
	[ProtoMember(2)]
	public int max_num;
	[ProtoMember(3)]
	public int mtime;
	[ProtoMember(4)]
	public int hoard_id;
	[ProtoMember(5)]
	public string team_key;
	[ProtoMember(6)]
	public int db_id;
}

[ProtoContract]//注意这里。
public class TreasureMapUserValue
{
	[ProtoMember(1)]//标识
	public int userId;
	[ProtoMember(2)]
	public string nickName;
	[ProtoMember(3)]
	public int pos;
	[ProtoMember(4)]
	public int leader;
	[ProtoMember(5)]
	public int avatarId;
	[ProtoMember(6)]
	public int power;
	[ProtoMember(7)]
	public int rewardTime;
	/// <summary>
	/// selfUserId and isSelfLeader have no ProtoMember tag, so protobuf-net skips them when reading
	/// and writing. After decoding they hold default values until code sets them.
	/// </summary>
	public int selfUserId;
	public bool isSelfLeader;
	/// <summary>
	/// A slot counts as empty when userId is 0, which is also what a decoded record holds when the
	/// userId field is absent.
	/// </summary>
	public bool isEmpty
	{
		get
		{
			return userId == 0;
		}
	}
}
