/// <summary>
/// The two sides of a battle; the values match a report's winSide.
/// </summary>
public enum BattleSide
{
    Attack = 1,
    Defense = 2,
}
