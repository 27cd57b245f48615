using ProtoBuf;

/**
 *  资源类型	资源编号 数量
 ++++++++++++++++++++++++++++++++
 * 金币	2装入 value1
    银币	1装入 value1
    粮食	3装入 value1
    铁矿	4装入 value1
    石料	5装入 value1
    木材	6装入 value1
    兵符	7装入 value1
    体力	8装入 value1
    功勋编号 13装入 c1
    武将	9装入 c1 + c2
 ++++++++++++++++++++++++++++++++
    武器	10装入 c1 + c2
    防具	11装入 c1 + c2
   坐骑	12装入 c1 + c2
 ++++++++++++++++++++++++++++++++
红书经验书	13装入 c1 + c2  //增加武将经验
武将碎片	14装入 c1 + c2
技能书	15装入 c1 + c2 + c3
++++++++++++++++++++++++++++++++
10	武器编号
11	防具编号
12	坐骑编号


14	武将碎片编号
15	技能id
16	等级
 */
[ProtoContract]
public class DayAccPayRewardDayValue
{
    /** 今日累计充值金币 */
    [ProtoMember(1)]
    public int gold;
    
    /** 今日是否可领取 1已领取 2:未领取 */
    [ProtoMember(2)]
    public int can_get;
    
    /** 奖励数据 */
    [ProtoMember(3)]
    public CommonRewardValue[] award;
}
