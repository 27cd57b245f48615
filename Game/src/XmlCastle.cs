/// <summary>
/// Holds one castle level: upgrade cost and time, prosperity, upgrade text, explanation, and hero
/// and queue openings.
/// </summary>
public class XmlCastle
{
	public int level;
	public int coins_required;
	public int time_required;
	public int prosperity_value;
	public int quick_upgrade;
	public string lvup_required;
	public string lvup_limit;
	public string lvup_gift;
	public string explain;
	public string openhero;
	public string openqueue;
}
