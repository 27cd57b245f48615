/*
 * Protobuf-net reply for the online award activity: an ActionResult status and one
 * ActivityOnlineAwardValue with claim count, limit, start time, claim state and rewards.
 */
using ProtoBuf;

[ProtoContract]
public class ActivityGetOnlineAwardListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public ActivityOnlineAwardValue listvo;

}
[ProtoContract]
public class ActivityOnlineAwardValue
{
    [ProtoMember(1)]
    public int sid;  //活动ID
    [ProtoMember(2)]
    public int num; //领取的次数
    [ProtoMember(3)]
    public int ctime;   //开始时间
    [ProtoMember(4)]
    public int fflag;   //领取状态 1：过期时间可领取; 2:当前时间可领取
	[ProtoMember(5)]
	public int max_num; //总共能领的次数
	[ProtoMember(6)]
	public CommonRewardValue[] reward; //奖励
}
