/// <summary>
/// Holds a big map military entry: type, description, icon, countdown and detail.
/// </summary>
public class XmlBigMapMilitary
{
	public int type;
	public string desc;
	public string icon;
	public int countdown;
	public int detail;
}
