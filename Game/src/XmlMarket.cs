/// <summary>
/// Config row for one market level: upgrade cost and time, prosperity and trading value.
/// </summary>
[TConfigPath("XMLTmarket")]
public class XmlMarket
{
	public int level;

	public int coins_required;

	public int time_required;

	public int prosperity_value;

	public int trading;

	public int quick_upgrade;
}
