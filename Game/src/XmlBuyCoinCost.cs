/// <summary>
/// Maps a purchase count to its cost number.
/// </summary>
public class XmlBuyCoinCost
{
	public int buy_times;
	public int cost_num;
}
