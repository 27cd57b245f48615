/// <summary>
/// Config row linking a rune page id to a suit id.
/// </summary>
[TConfigPath("XMLTrunespag")]
public class XmlRunespag
{
	public int ID;

	public int runespagid;

	public int suitid;
}
