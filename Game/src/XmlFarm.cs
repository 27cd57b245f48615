/// <summary>
/// Config row for one farm level: upgrade cost and time, prosperity, grain output rates and grain
/// cap.
/// </summary>
[TConfigPath("XMLTfarm")]
public class XmlFarm
{
	public int level;

	public int coins_required;

	public int time_required;

	public int prosperity_value;

	public int grain_hour;

	public float grain_second;

	public int maxgrain;

	public int quick_upgrade;
}
