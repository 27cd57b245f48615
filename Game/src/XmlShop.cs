/// <summary>
/// Config row for a shop entry: name, number, first weight, three discount values, shop type and
/// cost.
/// </summary>
[TConfigPath("XMLTshop")]
public class XmlShop
{
	public int id;

	public string name;

	public int number;

	public int first_weight;

	public int discount50;

	public int discount20;

	public int nodiscount;

	public string shop_type;

	public int cost;
}
