/// <summary>
/// Config row pairing a ranking string with its award and next ranking.
/// </summary>
[TConfigPath("XMLTfighterreward")]
public class XmlFighterReward
{
	public string ranking;

	public string award;

	public int nextRanking;
}
