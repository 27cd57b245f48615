/// <summary>
/// Config row giving a protection's duration and its gold cost string.
/// </summary>
[TConfigPath("XMLTplaceprotect")]
public class XmlPlaceProtect
{
	public int protect_id;

	public int protect_time;

	public string cost_gold;
}
