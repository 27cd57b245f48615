/*
 * Protobuf-net reply pairing a status with special purchase activity data.
 */
using ProtoBuf;

[ProtoContract]
public class RresultSpecialListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public SpecialActivityListValue value;
}
