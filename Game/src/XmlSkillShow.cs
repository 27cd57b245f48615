/// <summary>
/// Config row for a skill show: result text and owner and enemy team strings.
/// </summary>
[TConfigPath("XMLTskillshow")]
public class XmlSkillShow
{
	public int id;

	public string result;

	public string owner_team;

	public string enemy_team;
}
