/*
 * Protobuf-net reply pairing a status with bundled item sale data.
 */
using ProtoBuf;

[ProtoContract]
public class ResultBundledItemListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;

    [ProtoMember(2)]
    public BundledItemListValue listValue;
}
