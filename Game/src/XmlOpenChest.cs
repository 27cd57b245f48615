/// <summary>
/// Config row with an id, a single_all value and a content string.
/// </summary>
[TConfigPath("XMLTopenchest")]
public class XmlOpenChest
{
	public int id;

	public int single_all;

	public string content;
}
