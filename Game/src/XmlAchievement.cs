/// <summary>
/// Holds an achievement mission: name, icon, description, type, target number, unlock, drop text
/// and star progress.
/// </summary>
public class XmlAchievement
{
	public int mission_number;
	public string mission_name;
	public int mission_icon;
	public string description;
	public int mission_type;
	public int number;
	public int unlock;
	public string drop;
	public int star_now;
	public int star_total;
}
