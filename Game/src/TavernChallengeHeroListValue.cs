using ProtoBuf;

/// <summary>
/// Reply with the hero challenges of the tavern.
/// </summary>
[ProtoContract]
public class TavernChallengeHeroListValue
{
    [ProtoMember(1)]
    public ActionResult actionResult;
    [ProtoMember(2)]
    public TavernChallengeHeroValue[] listvo;
}
