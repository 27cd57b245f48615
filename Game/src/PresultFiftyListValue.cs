/*
 * Protobuf-net reply pairing a status with one top-up activity's data.
 */
using ProtoBuf;

[ProtoContract]
public class PresultFiftyListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 具体的数据 */
    [ProtoMember(2)]
    public FiftyListValue listValue;
}
