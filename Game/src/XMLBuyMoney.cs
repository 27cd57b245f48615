/// <summary>
/// Holds a purchase option: type, cost and gain text, purchase limit, unlock level and open flag.
/// </summary>
public class XMLBuyMoney
{
	public int id;
	public string name;
	public int buy_type;
	public string cost;
	public int limit_num;
	public string get_num;
	public int open_lv;
	public int if_open;
	public string pic_num;

}
