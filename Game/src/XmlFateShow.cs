/// <summary>
/// Config row with the display name and texts for a fate, keyed by id and source.
/// </summary>
[TConfigPath("XMLTfateshow")]
public class XmlFateShow
{
	public int id;

	public int source_id;

	public string name;

	public string details;

	public string fighting_details;
}
