/// <summary>
/// Maps a player level to the coins a purchase gives.
/// </summary>
public class XmlBuyCoin
{
	public int level;
	public int get_coin;
}
