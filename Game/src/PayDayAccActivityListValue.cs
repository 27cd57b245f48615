/*
 * Protobuf-net data for a daily cumulative top-up activity: today's total, time fields,
 * description, big packs earned today, today's reward state and per-day rewards.
 */
using ProtoBuf;

[ProtoContract]
public class PayDayAccActivityListValue
{
    /** 今日累计充值金额 */
    [ProtoMember(1)]
    public int gold;

    /** 剩余时间秒数 */
    [ProtoMember(2)]
    public int remainingTime;

    /** 时间字符串 */
    [ProtoMember(3)]
    public string time_str;

    /** 活动描述 */
    [ProtoMember(4)]
    public string active_desc;
    /** 今日获得几次大礼包 */
    [ProtoMember(5)]
    public int proc_count;

    /** 今日奖励信息 */
    [ProtoMember(6)]
    public DayAccPayRewardDayValue day_pay;
    
    /** 第X天的奖励信息数据 */
    [ProtoMember(7)]
    public DayAccPayRewardAccDayValue[] award;
}
