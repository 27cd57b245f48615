/// <summary>
/// Plain holder for a single integer hero head id.
/// </summary>
public class XmlHeroHeadID
{
	public int id;
}
