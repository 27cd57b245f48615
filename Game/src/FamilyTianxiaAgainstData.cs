/// <summary>
/// Groups a FamilyBattleTeamAgainstFigureValue with a FamilyBattleTeamReportValue in one object.
/// </summary>
public class FamilyTianxiaAgainstData
{
    public FamilyBattleTeamAgainstFigureValue figureValue;
    public FamilyBattleTeamReportValue reportValue;
}
