/// <summary>
/// Config row for a fate: source, texts, condition, and two effect slots, each with a target,
/// effect type, operation and value, plus the target effects and effect count.
/// </summary>
[TConfigPath("XMLTfate")]
public class XmlFate
{
	public int id;

	public int source_id;

	public string name;

	public string details;

	public string condition;

	public string target_1;

	public string effect_type_1;

	public string operation_1;

	public int value_1;

	public string target_2;

	public string effect_type_2;

	public string operation_2;

	public int value_2;

	public int target_effect_1;

	public int target_effect_2;

	public int effect_num;
}
