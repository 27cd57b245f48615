using ProtoBuf;

/// result:1:领取成功 0:无法领取（1：当天不能领取有最高限制，每天一次 2：剩余天数=0,无法领取了）
[ProtoContract]
public class MonthCardListValue
{
    /// <summary>
    /// Status of the month card request; result meanings are listed in the comment above.
    /// </summary>
    [ProtoMember(1)]
    public ActionResult actionResult;

    [ProtoMember(2)]
    public MonthCardValue value;

}

/// <summary>
/// Month card state; note Is_get uses 1 for not yet claimed today.
/// </summary>
[ProtoContract]
public class MonthCardValue
{
    /** 充值编号 */
    [ProtoMember(1)]
    public int Charge_id;
    /** 买没买月卡 0:没有买过 1：已经购买 2:在有效期内，月卡还可以领取  99:以前有买过，但过期了，现在没有买
    buy_status不等0，是月卡，都要领取*/
    [ProtoMember(2)]
    public int Buy_status;
    /** 还剩下多少天 */
    [ProtoMember(3)]
    public int Left_day;    
    /** 今天是否领取了 0已领取 1:玩家今天还没领取 */
    [ProtoMember(4)]
    public int Is_get;
    /** 普通的奖励信息 */
    [ProtoMember(5)]
    public CommonRewardValue[] Comm_reward;
    /** 超级的奖励信息 */
    [ProtoMember(6)]
    public CommonRewardValue[] Super_reward;
}
