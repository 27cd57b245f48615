using ProtoBuf;

/// <summary>
/// A recharge package on sale: its activity, price, rewards and how many were bought.
/// </summary>
[ProtoContract]
public class PackageListValue
{
    [ProtoMember(1)]
    public int active_id;
    [ProtoMember(2)]
    public string price;
    [ProtoMember(3)]
    public int discount;
    [ProtoMember(4)]
    public int day;
    [ProtoMember(5)]
    public int etime;
    [ProtoMember(6)]
    public int hero_id;
    [ProtoMember(7)]
    public int limt_buy;
    [ProtoMember(8)]
    public int buyNum;
    [ProtoMember(9)]
    public string resources;
    [ProtoMember(10)]
    public CommonRewardValue[] awardList;
}
