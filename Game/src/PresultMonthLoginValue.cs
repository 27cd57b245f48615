/*
 * Protobuf-net reply pairing a status with the monthly login data.
 */
using ProtoBuf;

[ProtoContract]
public class PresultMonthLoginValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 返回信息 */
    [ProtoMember(2)]
    public MonthLoginListValue listvo;
}
