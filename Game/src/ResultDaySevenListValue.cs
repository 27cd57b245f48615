/*
 * Protobuf-net reply with a status, reward day entries, a time string and an activity description.
 */
using ProtoBuf;

[ProtoContract]
public class ResultDaySevenListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public DaySevenListValue[] listValue;
    /** 时间字符串，是否够购买的 */
    [ProtoMember(3)]
    public string time_str;
    /** 活动描述 */
    [ProtoMember(4)]
    public string active_desc;
}
