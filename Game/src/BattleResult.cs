/// <summary>
/// How a battle ended, or that it could not be shown.
/// </summary>
public enum BattleResult
{
    Victory,
    Lost,
    Error,
}
