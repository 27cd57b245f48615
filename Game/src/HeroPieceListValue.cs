using ProtoBuf;

/// <summary>
/// Reply with the hero pieces the player holds.
/// </summary>
[ProtoContract]
public class HeroPieceListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public HeroPieceValue[] listvo;
}
