/// <summary>
/// Config row giving a family store item's price and its alliance and personal limits.
/// </summary>
[TConfigPath("XMLTfamilystoreprice")]
public class XmlFamilyStorePrice
{
	public int item_id;

	public int sale_price;

	public int alliance_limit;

	public int personal_limit;
}
