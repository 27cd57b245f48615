/// <summary>
/// Holds one barracks level: upgrade cost and time, prosperity, training, and upgrade text fields.
/// </summary>
public class XmlBarracks
{
	public int level;
	public int coins_required;
	public int time_required;
	public int prosperity_value;
	public int training;
	public int quick_upgrade;
	public string lvup_required;
	public string lvup_limit;
	public string lvup_gift;
}
