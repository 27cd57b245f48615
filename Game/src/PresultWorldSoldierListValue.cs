using ProtoBuf;

/// <summary>
/// Reply of the world-map soldier technologies and their upgrade queue.
/// </summary>
[ProtoContract]
public class PresultWorldSoldierListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public PworldSoldierValue[] listvo;
    [ProtoMember(3)]
    public TechColdTeamValue coldteam;
}
