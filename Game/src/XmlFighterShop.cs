/// <summary>
/// Config row for a fighter shop slot: item, name, price and alliance limit.
/// </summary>
[TConfigPath("XMLTfightershop")]
public class XmlFighterShop
{
	public int shop_place;

	public int item_id;

	public string item_name;

	public int sale_price;

	public int alliance_limit;
}
