/// <summary>
/// Config row for a hero challenge: hero, power, army, attempt count, energy cost, rewards, quality
/// and coins.
/// </summary>
[TConfigPath("XMLThero_challenge")]
public class XmlHeroChallenge
{
	public int id;

	public string name;

	public int hero_id;

	public int power_num;

	public string army;

	public int challenge_times;

	public int cost_energy;

	public string reward_client;

	public int quality;

	public int coin_num;
}
