/// <summary>
/// Config row pairing an attribute name with its id and display name.
/// </summary>
[TConfigPath("XMLTrunesattributeinfo")]
public class XmlRunesAttributeInfo
{
	public string attributeName;

	public int id;

	public string name;
}
