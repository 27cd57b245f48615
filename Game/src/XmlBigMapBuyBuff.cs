/// <summary>
/// Holds a purchasable big map buff: names and type groupings, icon and detail text, price, buff
/// type, an operation with its value, duration and equip id.
/// </summary>
public class XmlBigMapBuyBuff
{
	public int id;
	public string name;
	public string big_typename;
	public int big_type;
	public string mid_typename;
	public string if_more;
	public int mid_type;
	public string mid_typedetail;
	public string mid_inside;
	public string icon;
	public string icon_word;
	public string detail;
	public int price;
	public int icon_first;
	public int buff_type;
	public string operation;
	public int value;
	public int dur_time;
	public int equip_id;

}
