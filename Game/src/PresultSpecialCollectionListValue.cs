/*
 * Protobuf-net reply pairing a status with collection activity data.
 */
using ProtoBuf;

[ProtoContract]
public class PresultSpecialCollectionListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    /** 返回的具体数值 */
    [ProtoMember(2)]
    public SpecialCollectionListValue listValue;
}
