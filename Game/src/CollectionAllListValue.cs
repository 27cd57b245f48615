/*
 * Protobuf-net entry for one collection goal: its reward items, claim state and how many items
 * have been collected so far.
 */
using ProtoBuf;

/** 返回领取条件状态 */
[ProtoContract]
public class CollectionAllListValue
{
    /** 活动编号 */
    [ProtoMember(1)]
    public int id;
    /** 奖励信息 */
    [ProtoMember(2)]
    public CommonRewardValue[] reward;
    /** 领取该物品的状态 */
    [ProtoMember(3)]
    public int cstat;
    /** 当前收集的数量 */
    [ProtoMember(4)]
    public int curnum;
    public CollectionAllListValue()
    {
    }
}
