/// <summary>
/// Config row pairing a weekly fighter condition with its reward string.
/// </summary>
[TConfigPath("XMLTfighter_week_reward")]
public class XmlFighterWeekReward
{
	public int id;

	public string condition;

	public string reward;
}
