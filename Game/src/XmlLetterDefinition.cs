/// <summary>
/// Config row for a letter definition: id, name and content.
/// </summary>
[TConfigPath("XMLTletterdefinition")]
public class XmlLetterDefinition
{
	public int id;

	public string name;

	public string content;
}
