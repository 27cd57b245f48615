/// <summary>
/// Holds an enchant type with stone type, description and yhnum.
/// </summary>
public class XmlEnchant
{
	public int type;
	public int stone_type;
	public string description;
	public int yhnum;
}
