/// <summary>
/// A world-map soldier technology as the meeting list shows it.
/// </summary>
public class PworldSoldierViewValue
{
    public PworldSoldierValue pWorldSoldierValue;
    public bool isFlag;
}
