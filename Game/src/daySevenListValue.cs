/*
 * Protobuf-net reward day entry holding rewards, a day number and a flag. DaySevenListData wraps
 * one entry with a client-side selected state.
 */
using ProtoBuf;
/**
全部的充值(包括7天登录)活动

 */
public class DaySevenListData
{
    /** 值 */
    public DaySevenListValue value;
    /** 是否已经选中 */
    public bool isSelected;
}
[ProtoContract]
public class DaySevenListValue
{
    /**{"type":"1","count":123,"reward":"2,2,200|2,2,100|3,2,3"}*/
    [ProtoMember(1)]
    public CommonRewardValue[] award;
    /**  代表几天*/
    [ProtoMember(2)]
    public int day;
    /**  achievement.xml成就任务表中这个目标已经领取了就为1,不能领20111：已领取，20112：玩家等级不够*/
    [ProtoMember(3)]
    public int flag;
}
