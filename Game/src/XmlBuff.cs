/// <summary>
/// Holds a buff keyed by a string id, with name, details and animation fields.
/// </summary>
public class XmlBuff
{
	public string id;
	public string name;
	public string animation_id;
	public string details;
	public string animation_id_icon;
	public string animation_id_effect;
	public int animation_if;
	public int before_buff;
}
