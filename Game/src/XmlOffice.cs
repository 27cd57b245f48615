/// <summary>
/// Config row for an office: prestige ids, name, effect, value, prestige needed and salary.
/// </summary>
[TConfigPath("XMLToffice")]
public class XmlOffice
{
	public int prestige_id;

	public int id;

	public string name;

	public string effect_type;

	public int value;

	public int prestige_required;

	public int salary;
}
