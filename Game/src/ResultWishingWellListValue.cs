/*
 * Protobuf-net reply pairing a status with one WishingWellValue payload.
 */
using ProtoBuf;

[ProtoContract]
public class ResultWishingWellListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public WishingWellValue listValue;
}
