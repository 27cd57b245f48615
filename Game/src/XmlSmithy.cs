/// <summary>
/// Config row for one smithy level: upgrade cost and time, prosperity, strengthen crit and time,
/// and requirement, limit and gift strings.
/// </summary>
[TConfigPath("XMLTsmithy")]
public class XmlSmithy
{
	public int level;

	public int coins_required;

	public int time_required;

	public int prosperity_value;

	public float strengthen_crit;

	public int strengthen_time;

	public int quick_upgrade;

	public string lvup_required;

	public string lvup_limit;

	public string lvup_gift;
}
