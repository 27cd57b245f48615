/// <summary>
/// Holds a big map army: army text, hero power, power number and head photo.
/// </summary>
public class XmlBigMapArmy 
{
	public int id;
	public string army;
	public int hero_power;
	public int power_num;
	public string headphoto;
}
