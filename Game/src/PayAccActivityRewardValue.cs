using ProtoBuf;

/// <summary>
/// One tier, claimable when has is 2, needing the gold amount shown.
/// </summary>
[ProtoContract]
public class PayAccActivityRewardValue
{
    /**是否可领取 1:已领 2:可领取 3:不可领取 */
    [ProtoMember(1)]
    public int has;

    /** 领取条件 */
    [ProtoMember(2)]
    public int gold;

    /** 奖励物品信息 */
    [ProtoMember(3)]
    public CommonRewardValue[] reward;
}
