/// <summary>
/// Holds a name and a huid string, with no behaviour.
/// </summary>
public class TempleIconData
{
    public string name;
    public string huid;
}
