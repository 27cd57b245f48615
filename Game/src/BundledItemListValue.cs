/*
 * Protobuf-net data for a bundled item sale: remaining time, a time string, a description, and
 * bundles that each carry reward items, old and current price, and a bought flag.
 */
using ProtoBuf;

[ProtoContract]
public class BundledItemListValue
{
    /** 剩余时间秒数*/
    [ProtoMember(1)]
    public int remainingTime;

    /** 时间字符串*/
    [ProtoMember(2)]
    public string time_str;

    /** 活动描述*/
    [ProtoMember(3)]
    public string active_desc;
    /** 物品信息*/
    [ProtoMember(4)]
    public BundledItemValue[] listvalue;
}

[ProtoContract]
public class BundledItemValue
{
    /** ID编号 */
    [ProtoMember(1)]
    public int id;
    /** 每一个物品包的具体信息 */
    [ProtoMember(2)]
    public CommonRewardValue[] iteminfo;
    /** 原价 */
    [ProtoMember(3)]
    public int oldPrice;
    /** 现价 */
    [ProtoMember(4)]
    public int curPrice;
    /** 是否已购买过 */
    [ProtoMember(5)]
    public int buy;
}
