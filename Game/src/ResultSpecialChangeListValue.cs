/*
 * Protobuf-net reply pairing a status with the exchange activity's data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultSpecialChangeListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public SpecialChangeListValue listValue;
}
