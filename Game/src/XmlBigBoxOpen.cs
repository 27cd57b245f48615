/// <summary>
/// Holds a big box: quality, name, key count, countdown, rewards, color and icon.
/// </summary>
public class XmlBigBoxOpen
{
	public int id;
	public int bquality_id;
	public string box_name;
	public int key_count;
	public int receive_countdown;
	public string reward;
	public string reward_exp;
	public string box_color;
	public string icon;
}
