/*
 * Protobuf-net data holding today's day of the month and the daily login rewards.
 */
using ProtoBuf;

[ProtoContract]
public class MonthLoginListValue
{
    /** 现在是本月第几天 */
    [ProtoMember(1)]
    public int curday;
    /** 奖励信息数据 */
    [ProtoMember(2)]
    public MonthLoginRewardListValue[] award;
}
