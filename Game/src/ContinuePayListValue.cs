using ProtoBuf;

/**
    资源类型   资源编号 数量

    1=>银币	0=>银币编号1 数量
    2=>金币	0=>金币编号1 数量
    3=>粮食	0=>粮食编号1 数量
    4=>铁矿	0=>铁矿编号1 数量
    5=>石料	0=>石料编号1 数量
    6=>木材	0=>木材编号1 数量
    7=>兵符	0=>兵符编号1 数量
    8=>体力	0=>体力编号1 数量（体力道具使用方法不一样，不能添加到物品道具里）
    9=>武将	武将编号 数量
   10=>武器	武器编号 数量
   11=>防具	防具编号 数量
   12=>坐骑	坐骑编号 数量
   13=>红书	红书编号 数量（可增加武将经验）
   14=>武将碎片 武将碎片编号 数量
   15=>特殊物品 技能：技能消除卡技能id，免死：免死令牌_id，改名卡：改名卡编号，洗点：洗点卡，功勋：功勋编号，技能书:技能id#等级#增加的熟练度（如果有超过的部分会继续传给下一等级）
        防具碎片:防具碎片编号，武器碎片:武器碎片编号，坐骑碎片:坐骑碎片编号
 */
[ProtoContract]
public class ContinuePayListValue
{
    /** 今日充值金额 */
    [ProtoMember(1)]
    public int daynum;
    /** 剩余时间秒数 */
    [ProtoMember(2)]
    public int remainingTime;
    /** 时间字符串 */
    [ProtoMember(3)]
    public string time_str;
    /** 活动表述 */
    [ProtoMember(4)]
    public string active_desc;
    /** 福利数据 */
    [ProtoMember(5)]
    public ContinuePayRewardListValue[] award;

}

/// <summary>
/// Client pairing of a top-up reward entry with its day number, filled by the caller rather than
/// from the wire.
/// </summary>
public class ContinuePayRewardListData
{
    /** 充值数据 */
    public ContinuePayRewardListValue value;
    /** 第几天活动 */
    public int day;
}
