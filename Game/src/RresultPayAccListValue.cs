/*
 * Protobuf-net reply pairing a status with DaySevenListValue reward day entries.
 */
using ProtoBuf;

[ProtoContract]
public class RresultPayAccListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public DaySevenListValue[] listValue;
}
