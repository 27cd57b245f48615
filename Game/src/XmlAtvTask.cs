/// <summary>
/// Holds an activity task: name, icon, description, jump target, unlock, drop and times.
/// </summary>
public class XmlAtvTask
{
    public int mission_number;
    public string mission_name;
    public string mission_icon;
    public string description;
    public int jump;
    public int unlock;
    public int drop;
    public int description_times;
}
