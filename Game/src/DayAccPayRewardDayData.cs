/*
 * Client-side pair of a daily top-up value and the amount still allowed today.
 */
using ProtoBuf;

public class DayAccPayRewardDayData
{
    /** 充值数据 */
    public DayAccPayRewardDayValue value;
    /** 今日还可以充值的额度 */
    public int gold;
}
