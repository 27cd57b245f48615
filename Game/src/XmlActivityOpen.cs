/// <summary>
/// Holds an activity's name, opening level and level limit.
/// </summary>
public class XmlActivityOpen
{
	public int activity_id;
	public string activity_name;
	public int open_lv;
	public int lv_limit;
}
