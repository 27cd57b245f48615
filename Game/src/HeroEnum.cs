/// <summary>
/// Hero states.
/// </summary>
public class HeroEnum
{
    public enum HEROSTATE
    {
        NOTSTART = 0,
    }
}
