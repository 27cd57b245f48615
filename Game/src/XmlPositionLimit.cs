/// <summary>
/// Config row giving the level limit and description for a position.
/// </summary>
[TConfigPath("XMLTpositionlimit")]
public class XmlPositionLimit
{
	public int position;

	public int limit_lv;

	public string desc;
}
