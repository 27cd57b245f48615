/*
 * Data for a cumulative top-up activity. The protobuf-net message holds the total, time fields,
 * description and reward tiers, while PayAccActivityListData pairs one tier with amounts
 * client-side.
 */
using ProtoBuf;

public class PayAccActivityListData
{
    /** 累计充值金额 */
    public PayAccActivityRewardValue value;
    /** 所要求的活動額度 */
    public int activityNum;
    public int gold;
}
[ProtoContract]
public class PayAccActivityListValue
{
    /** 累计充值金额 */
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
    /** 奖励数据 */
    [ProtoMember(5)]
    public PayAccActivityRewardValue[] award;

}
