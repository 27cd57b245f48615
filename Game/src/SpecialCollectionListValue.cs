/*
 * Protobuf-net data for a collection activity: time fields, a description and goals.
 * ThreeCollectionAllListValue pairs an id with one goal client-side.
 */
using ProtoBuf;

/// 领取之后返回的数据 GetCollectionListValue
/// 收集活动数据  CollectionAllListValue

[ProtoContract]
public class SpecialCollectionListValue
{
    /** 剩余时间秒数 */
    [ProtoMember(1)]
    public int remainTime;
    /** 时间字符串 */
    [ProtoMember(2)]
    public string time_str;
    /** 活动描述 */
    [ProtoMember(3)]
    public string active_desc;
    /** 活动数据 */
    [ProtoMember(4)] 
    public CollectionAllListValue[] award;
}
/**道具显示格式标示需要用*/
public class ThreeCollectionAllListValue
{
    public int id;
    public CollectionAllListValue data;
}
