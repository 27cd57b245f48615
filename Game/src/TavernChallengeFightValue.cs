using ProtoBuf;

/// <summary>
/// Reply of a hero challenge: the battle report.
/// </summary>
[ProtoContract]
public class TavernChallengeFightValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public MapEmailValue listvo;
}
