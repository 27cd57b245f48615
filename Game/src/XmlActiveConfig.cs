/// <summary>
/// Holds an activity's name, description, type and icon under its id.
/// </summary>
public class XmlActiveConfig
{
	public int activity_id;
	public string name;
	public string desc;
	public int active_type;
	public string icon;
}
