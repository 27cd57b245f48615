using ProtoBuf;

/// <summary>
/// Reply of the barracks and the hospital: their soldiers; actionResult.cold_time carries the number recruited.
/// </summary>
[ProtoContract]
public class ArenaOpenValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public ArenaOpenSoldierValue data;
}
