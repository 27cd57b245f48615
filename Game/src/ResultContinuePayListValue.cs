/*
 * Protobuf-net reply pairing a status with consecutive top-up data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultContinuePayListValue
{
    /** 错误码 */
    [ProtoMember(1)]
    public ActionResult actionResult;

    [ProtoMember(2)]
    public ContinuePayListValue listValue;
}
