/// <summary>
/// Config row for a guide entry: skin, name and description.
/// </summary>
[TConfigPath("XMLTguide")]
public class XmlGuide
{
	public int id;

	public string skin;

	public string name;

	public string desc;
}
