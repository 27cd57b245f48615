/*
 * Protobuf-net messages for an underground palace mode. ResultPalaceListValue returns a list of
 * PalaceMapValue, and ResultPalaceDataValue returns one PalaceNpcValue with per-NPC beat flags,
 * reward records and result records. PushAutoPalaceValue carries one auto-run result.
 * UnderPalaceLoseData has no protobuf attributes and holds a lose text, a palace id and rewards.
 */
using ProtoBuf;

[ProtoContract]//注意这里。
public class PalaceChartRightValue
{
	[ProtoMember(1)]//标识
	public int mausoleum_id;
	[ProtoMember(2)]
	public int lay_id;
	[ProtoMember(3)]
	public int npc_id;
	[ProtoMember(4)]
	public CommonRewardValue[] reward;
}
[ProtoContract]//注意这里。
public class PalaceMapValue
{
	[ProtoMember(1)]//标识
	public int mausoleum_id;
	[ProtoMember(2)]
	public int lay_id;
	[ProtoMember(3)]
	public int is_broken;  //等于0为没有打败，等于1表示打败
	/// <summary>
	/// free_time and buy_proc also appear in PalaceNpcValue under different tags, since tags are
	/// numbered per message.
	/// </summary>
	[ProtoMember(4)] 
	public int free_time;
	[ProtoMember(5)]
	public int buy_proc;
	[ProtoMember(6)]
	public int pass;
	[ProtoMember(7)]
	public int buy_life;
	[ProtoMember(8)]
	public int is_auto;
	[ProtoMember(9)]
	public int max_floor;
	[ProtoMember(10)]
	public int npc_id;
}
[ProtoContract]//注意这里。
public class PalaceNpcInfoValue
{
	[ProtoMember(1)]//标识
	public int npc_id;
	[ProtoMember(2)]
	public int is_beat;	//1表示已被击败
	[ProtoMember(3)]
	public int can_beat;	//1表示可被击败
}
[ProtoContract]//注意这里。
public class PalaceNpcValue
{
	[ProtoMember(1)]//标识
	public int mausoleum_id;
	[ProtoMember(2)]
	public int lay_id;
	[ProtoMember(3)]
	public int Reborn;
	[ProtoMember(4)]
	public int Buy_life;
	/// <summary>
	/// One entry per NPC, each with its own beaten and beatable flags.
	/// </summary>
	[ProtoMember(5)]
	public PalaceNpcInfoValue[] npcinfo;
	[ProtoMember(6)]
	public CommonRewardValue[] reward_record;
	/// <summary>
	/// Each result record names a palace, a layer and an NPC and lists that NPC's rewards.
	/// </summary>
	[ProtoMember(7)]
	public PalaceChartRightValue[] result_record;
	[ProtoMember(8)]
	public int buy_proc;
	[ProtoMember(9)]
	public int free_time;
}
[ProtoContract]//注意这里。
public class PushAutoPalaceValue
{
	[ProtoMember(1)]//标识
	public int palace_id;
	[ProtoMember(2)]
	public int lay_id;
	[ProtoMember(3)]
	public int npc_id;
	[ProtoMember(4)]
	public int ctime;
	[ProtoMember(5)]
	public int win;
	[ProtoMember(6)]
	public int cp;
	[ProtoMember(7)]
	public int sp;
	[ProtoMember(8)]
	public int gp;
}
[ProtoContract]//注意这里。
public class ResultPalaceDataValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public PalaceNpcValue listValue;
}
[ProtoContract]//注意这里。
public class ResultPalaceListValue
{
	[ProtoMember(1)]//标识
	public ActionResult actionResult;
	[ProtoMember(2)]
	public PalaceMapValue[] listValue;
}
public class UnderPalaceLoseData
{
	/// <summary>
	/// Starts as string.Empty, so reading it before any assignment gives no null.
	/// </summary>
	public string lose = string.Empty;
	public int mausoleum_id;
	public CommonRewardValue[] rewardValue;
}
