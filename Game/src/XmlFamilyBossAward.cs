/// <summary>
/// Config row mapping a family boss award id to its grade and reward string.
/// </summary>
[TConfigPath("XMLTfamilyboss_award")]
public class XmlFamilyBossAward
{
	public int award_id;

	public string award_grade;

	public string award_1;
}
