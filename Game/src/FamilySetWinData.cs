/// <summary>
/// Plain holder of an is_check flag, a level and a description.
/// </summary>
public class FamilySetWinData
{
    public int is_check;
    public int level;
    public string desc;
}
