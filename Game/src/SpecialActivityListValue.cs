/*
 * Protobuf-net data for a special purchase activity: time fields, a description, and offers that
 * each count as allowed when cstat is 1. isAllRechange reports whether no offer is allowed.
 */
using ProtoBuf;

[ProtoContract]
public class SpecialActivityListValue
{
    /** 活动剩余时间 秒*/
    [ProtoMember(1)]
    public int remainTime;
    /** 时间字符串*/
    [ProtoMember(2)]
    public string time_str;
    /** 活动描述*/
    [ProtoMember(3)]
    public string active_desc;
    /** 活动数据*/
    [ProtoMember(4)]
    public SpecialActivityValue[] award;

    /// <summary>
    /// 服务器数据是否都为不可买
    /// </summary>
    /// <returns></returns>
    public bool isAllRechange()
    {
        // Returns true when award is null or empty, or when every entry has a cstat other than 1.
        // The first allowed entry ends the scan with false.
        if (award != null)
        {
            foreach (SpecialActivityValue temp in award)
            {
                if (temp.isDisplay)
                {
                    return false;
                }
            }
        }
        return true;
    }
}

[ProtoContract]
public class SpecialActivityValue
{
    /** 活动编号*/
    [ProtoMember(1)]
    public int aid;
    /** 充值编号*/
    [ProtoMember(2)]
    public int payid;
    /** 是否可以允许购买 1允许 0无法允许*/
    [ProtoMember(3)]
    public int cstat;
    /** 购买的物品信息*/
    [ProtoMember(4)]
    public CommonRewardValue[] reward;

    /// <summary>
    /// 是否允许购买
    /// </summary>
    public bool isDisplay
    {
        get
        {
            return 1 == this.cstat;
        }
    }
}
