/// <summary>
/// Pairs a BattleCityBaseValue with a selection flag for list use.
/// </summary>
public class FamilyBattleCityBaseData
{
    public bool isSelected;
    public BattleCityBaseValue Value;


}
