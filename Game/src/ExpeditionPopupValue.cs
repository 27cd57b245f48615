/// <summary>
/// Holds an NPC entry, a fight result, and difficulty defaulting to 1.
/// </summary>
public class ExpeditionPopupValue
{
    public NpcListValue npcValue;
    public FightMapResultValue awardValue;
    public int difficulty=1;
}
