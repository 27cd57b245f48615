/*
 * Three protobuf contracts form one chain: PresultFamilyBossValue wraps an ActionResult and a
 * GuildBossValue, which holds hp and count integers plus a GuildSlefBossValue list and an int
 * list. Each GuildSlefBossValue entry carries a user id, name, hurt amount and rank.
 */
using System.Collections.Generic;
using ProtoBuf;

[ProtoContract]
public class PresultFamilyBossValue
{
	[ProtoMember(1)]
	public ActionResult actionResult;

	[ProtoMember(2)]
	public GuildBossValue listvo;
}
[ProtoContract]
public class GuildBossValue
{
	[ProtoMember(1)]
	public int endStatus;

	[ProtoMember(2)]
	public int level;

	[ProtoMember(3)]
	public int maxhp;

	[ProtoMember(4)]
	public int curhp;

	[ProtoMember(5)]
	public int ctime;

	[ProtoMember(6)]
	public int fightnum;

	/// <summary>
	/// The list starts null and is created only when at least one entry arrives, so check it before
	/// iterating.
	/// </summary>
	[ProtoMember(7)]
	public List<GuildSlefBossValue> showlist;

	[ProtoMember(8)]
	public List<int> user_hurt;

	[ProtoMember(9)]
	public int kill_hp;
}
[ProtoContract]
public class GuildSlefBossValue
{
	[ProtoMember(1)]
	public int uid;

	[ProtoMember(2)]
	public string nickname;

	[ProtoMember(3)]
	public int hurt_hp;

	[ProtoMember(4)]
	public int rank;
}
