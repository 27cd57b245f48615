/// <summary>
/// Holds crystal costs: name, two type and cost pairs, harvest and a third cost.
/// </summary>
public class XmlCrystalCost
{
	public string name;
	public string type1;
	public int cost1;
	public int type2;
	public int cost2;
	public int harvest;
	public int cost3;
}
