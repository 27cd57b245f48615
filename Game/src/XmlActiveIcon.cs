/// <summary>
/// Maps an activity id to the name of its head icon.
/// </summary>
public class XmlActiveIcon
{
    public int activity_id;
    public string head_icon;
}
