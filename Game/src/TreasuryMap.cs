/*
 * Protobuf-net replies and records for a treasury map run. ResultTreasuryMapValue wraps the full
 * map state: cells in mapdata, current and birth coordinates as strings, counters, rewards, task
 * progress and keys. ResultTreasuryMoveValue reports the outcome of one move, and
 * ResultTreasuryFastPassValue returns rewards with a pass value.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class ResultTreasuryFastPassValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public CommonRewardValue[] rewardvo;
	[ProtoMember(3)]
	public int pass;
}
[ProtoContract]//注意这里。
public class ResultTreasuryMapValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TreasuryMapValue listvo;
}
[ProtoContract]//注意这里。
public class ResultTreasuryMoveValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public TreasuryMoveValue listvo;
}
[ProtoContract]//注意这里。
public class TreasuryListValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public int treasury_id;
	[ProtoMember(3)]
	public int free_proc;
}
[ProtoContract]//注意这里。
public class TreasuryMapDataValue
{
	[ProtoMember(1)]//标识
	public string coor;
	[ProtoMember(2)]
	public int eid;
	[ProtoMember(3)]
	public int cop;
	[ProtoMember(4)]
	public int etype;
	[ProtoMember(5)]
	public int gdoor;
	/// <summary>
	/// Resets a cell's contents in place: eid and etype go to 0 and cop goes to 1. coor and gdoor
	/// keep their values, so the cell stays at the same place on the map.
	/// </summary>
	public void Clear ()
	{
		eid = 0;
		cop = 1;
		etype = 0;	//兵
	}
}
[ProtoContract]//注意这里。
public class TreasuryMapValue
{
	[ProtoMember(1)]//标识
	public int treasury_id;
	[ProtoMember(2)]
	public int round;
	/// <summary>
	/// Each cell is addressed by its coor string.
	/// </summary>
	[ProtoMember(3)]
	public TreasuryMapDataValue[] mapdata;
	[ProtoMember(4)]
	public string cur_coor;
	[ProtoMember(5)]
	public string birth_coor;
	[ProtoMember(6)]
	public int buy_proc;
	[ProtoMember(7)]
	public int open_proc;
	[ProtoMember(8)]
	public int free_proc;
	[ProtoMember(9)]
	public int discovery;
	[ProtoMember(10)]
	public int buy_army;
	[ProtoMember(11)]
	public CommonRewardValue[] rewardinfo;
	[ProtoMember(12)]
	public int army_num;
	[ProtoMember(13)]
	public int army_num_max;
	[ProtoMember(14)]
	public TreasuryTaskValue[] taskvo;
	[ProtoMember(15)]
	public int[] keyvo;
	[ProtoMember(16)]
	public int buy_add;	//可为负数
	[ProtoMember(17)]
	public int use_add;	//可为负数
}
[ProtoContract]//注意这里。
public class TreasuryMoveValue
{
	[ProtoMember(1)]//标识
	public string cur_coor;
	[ProtoMember(2)]
	public CommonRewardValue[] get_reward;
	[ProtoMember(3)]
	public string battle_type;
	[ProtoMember(4)]
	public string battle_key;
	[ProtoMember(5)]
	public int win;
	[ProtoMember(6)]
	public int pass;
	[ProtoMember(7)]
	public BattleLoseArmyValue lostarmy;
	[ProtoMember(8)]
	public int TaskFinish;	//是否完成一个成就任务
	[ProtoMember(9)]
	public int round;
	/// <summary>
	/// use_add also appears in TreasuryMapValue under tag 17. Tags are numbered per message, so the
	/// two do not clash.
	/// </summary>
	[ProtoMember(10)]
	public int use_add;	//可为负数
}
[ProtoContract]//注意这里。
public class TreasuryTaskValue
{
	[ProtoMember(1)]//标识
	public int taskid;
	/// <summary>
	/// Progress of one task, as a current count against a maximum.
	/// </summary>
	[ProtoMember(2)]
	public int cur;
	[ProtoMember(3)]
	public int max;
}
