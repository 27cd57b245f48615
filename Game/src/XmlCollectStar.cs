/// <summary>
/// Holds a star collection step with its reward and cost text.
/// </summary>
public class XmlCollectStar
{
	public int id;
	public int star_num;
	public string rewards_1;
	public string cost_num;
	public string rewards_2;
}
