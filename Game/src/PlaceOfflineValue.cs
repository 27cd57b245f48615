using ProtoBuf;

/// <summary>
/// Reply with the place battles fought while the player was away.
/// </summary>
[ProtoContract]
public class PlaceOfflineValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public PersonHistory[] history;
}
