/// <summary>
/// Config row pairing a level with a hero id string.
/// </summary>
[TConfigPath("XMLTheroshow")]
public class XmlHeroShow
{
	public int lv;

	public string id;
}
