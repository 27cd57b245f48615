using ProtoBuf;
/**
从物品物品表 item.xml里面读取 C1 value1 c2 value2

道具类型	备注
 金币	2装入 value1
 银币	1装入 value1
 粮食	3装入 value1
铁矿	4装入 value1
石料	5装入 value1
木材	6装入 value1
兵符	7装入 value1
体力	8装入 value1
武将	9装入 c1
武器	10装入 c1
防具	11装入 c1
坐骑	12装入 c1
红书经验书	13装入 c1
武将碎片	14装入 c1
 */
[ProtoContract]
public class ContinuePayRewardListValue
{
    /** 是否已领取 1已领取 2未领取*/
    [ProtoMember(1)]
    public int has;
    /** 领取那一天的奖励 */
    [ProtoMember(2)]
    public int day;
    /** 奖励物品数据 */
    [ProtoMember(3)]
    public CommonRewardValue[] reward;
}
