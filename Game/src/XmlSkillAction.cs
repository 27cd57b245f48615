/// <summary>
/// Config row for a skill combination: name, effect rounds, and two pairs of animation control and
/// animation id.
/// </summary>
[TConfigPath("XMLTskillaction")]
public class XmlSkillAction
{
	public int skill_combination;

	public string name;

	public int effect_round;

	public int animation_control_a;

	public int animation_id_a;

	public int animation_control_d;

	public int animation_id_d;
}
