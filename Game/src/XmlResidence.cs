/// <summary>
/// Config row for one residence level: upgrade cost and time, prosperity, and gold output per hour
/// and per second. It also holds the gold cap, requirement, limit and gift strings, and wounded.
/// </summary>
[TConfigPath("XMLTresidence")]
public class XmlResidence
{
	public int level;

	public int coins_required;

	public int time_required;

	public int prosperity_value;

	public int quick_upgrade;

	public int gold_output_hour;

	public float gold_output_seconds;

	public int maxgold;

	public string lvup_required;

	public string lvup_limit;

	public string lvup_gift;

	public int wounded;
}
