/// <summary>
/// Config row giving a resource item's name and numeric icon.
/// </summary>
[TConfigPath("XMLTresources_id")]
public class XmlResourcesId
{
	public int item_id;

	public string item_name;

	public int item_icon;
}
