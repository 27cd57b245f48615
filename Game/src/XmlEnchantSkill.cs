/// <summary>
/// Holds an enchant skill's type, stone type and description.
/// </summary>
public class XmlEnchantSkill
{
	public int type;
	public int stone_type;
	public string description;
}
