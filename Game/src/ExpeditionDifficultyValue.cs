/// <summary>
/// Plain holder pairing an npc_id with a difficulty integer, no logic.
/// </summary>
public class ExpeditionDifficultyValue
{
    public int npc_id;
	public int difficulty;
}
