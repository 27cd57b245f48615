/// <summary>
/// Config row pairing an id and a name with its methor text.
/// </summary>
[TConfigPath("XMLTnoratypoint")]
public class XmlNorAtvPointfrom
{
	public int id;

	public string name;

	public string methor;
}
