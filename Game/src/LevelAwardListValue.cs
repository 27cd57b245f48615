/*
 * Protobuf-net data for a level reward activity: time fields, a description, and per-level entries
 * that each hold a claimed flag, the required level and reward items.
 */
using ProtoBuf;

[ProtoContract]
public class LevelAwardListValue
{
    /** 剩余时间秒数 */
    [ProtoMember(1)]
    public int remainingTime;

    /** 时间字符串 */
    [ProtoMember(2)]
    public string time_str;

    /** 活动描述 */
    [ProtoMember(3)]
    public string active_desc3;
    [ProtoMember(4)]
    public LevelAwardValue[] info;

}
[ProtoContract]
public class LevelAwardValue
{
    /** 是否已领取 1:未领取 0:已领取 */
    [ProtoMember(1)]
    public int flag;
    /** 等级，达到等级可以领取 */
    [ProtoMember(2)]
    public int level;
    /**  从level.xml活动物品表中读取 */
    [ProtoMember(3)]
    public CommonRewardValue[] award;

}
