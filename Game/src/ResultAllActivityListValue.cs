/*
 * Protobuf-net reply pairing a status with the list of all activities.
 */
using ProtoBuf;

[ProtoContract]
public class ResultAllActivityListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 活动数据 */
    [ProtoMember(2)]
    public AllActivityListValue[] listValue;
}
