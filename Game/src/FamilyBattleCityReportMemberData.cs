/// <summary>
/// Holds a BattleCityApplyInfoBaseValue together with isFail and isAk flags.
/// </summary>
public class FamilyBattleCityReportMemberData
{
    public bool isFail;

    public bool isAk;

    public BattleCityApplyInfoBaseValue Value;
}
