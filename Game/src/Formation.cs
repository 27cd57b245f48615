/// <summary>
/// Commands of the formation module (Protocol.FORMATION).
/// </summary>
public class Formation
{
    public const int CHANGE_FOEMATION_POSITION = 1;
    public const int CHANGE_FORMATION = 2;
    public const int UPDATE_FORMATION = 3;
    public const int AUTO_LINEUP = 4;
}
