/*
 * Protobuf-net data for an exchange activity: remaining time, time string, description and
 * exchangeable items.
 */
using ProtoBuf;

[ProtoContract]
public class SpecialChangeListValue
{
    /** 剩余时间秒数 */
    [ProtoMember(1)]
    public int remainingTime;

    /** 时间字符串 */
    [ProtoMember(2)]
    public string time_str;

    /** 活动描述 */
    [ProtoMember(3)]
    public string active_desc;
    /** 兑换的物品信息 */
    [ProtoMember(4)]
    public SpecialChangeValue[] award;
}
