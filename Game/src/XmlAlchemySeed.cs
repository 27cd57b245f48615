/// <summary>
/// Holds an alchemy seed: level, make time, output, price and count text, quality and combo target.
/// </summary>
public class XmlAlchemySeed
{
	public int id;
	public string name;
	public int icon;
	public int resources_type;
	public int level;
	public int make_time;
	public string output;
	public string price;
	public string num;
	public int quality;
	public int combo_to;

}
