/// <summary>
/// Config row holding personal and guild damage values and reward strings for one quality.
/// </summary>
[TConfigPath("XMLTguildbossreward")]
public class XmlGuildBossReward
{
	public int reward_id;

	public int quality;

	public int p_damage;

	public string p_reward;

	public int g_damage;

	public string g_reward1;

	public string g_reward2;
}
