/// <summary>
/// Pairs a BattleTeamRankListValue with an integer rank for that entry.
/// </summary>
public class FamilyTianxiaRankData
{
    public BattleTeamRankListValue value;
    public int rank;
}
