/*
 * Protobuf-net reply pairing a status with cumulative top-up activity data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultPayAccListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public PayAccActivityListValue listValue;
}
