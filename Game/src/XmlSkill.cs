/// <summary>
/// Config row for a skill: source, name, quality, type, details, arms, animation control and id,
/// rounds, four client values and attack range.
/// </summary>
[TConfigPath("XMLTskill")]
public class XmlSkill
{
	public int id;

	public int source_id;

	public string name;

	public string quality;

	public int quality_lv;

	public int skill_type_id;

	public string details;

	public string arms;

	public int arms_id;

	public int animation_control;

	public string animation_id;

	public int skill_round;

	public int client_1;

	public int client_2;

	public int client_3;

	public int client_4;

	public int attack_range;
}
