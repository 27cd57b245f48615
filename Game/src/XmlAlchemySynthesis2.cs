/// <summary>
/// Pairs an item with one required item and the quantity it needs.
/// </summary>
public class XmlAlchemySynthesis2
{
	public int item_id;
	public string item_name;
	public int item_icon;
	public int required_item;
	public int quantity;
}
