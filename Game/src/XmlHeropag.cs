/// <summary>
/// Config row pairing a hero id with an item id string.
/// </summary>
[TConfigPath("XMLTherpag")]
public class XmlHeropag
{
	public int hero_id;

	public string item_id;
}
