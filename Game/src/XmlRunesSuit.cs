/// <summary>
/// Config row for a rune suit: name, combination, description, attribute type, operation, value and
/// selection flag.
/// </summary>
[TConfigPath("XMLTrunessuit")]
public class XmlRunesSuit
{
	public int suit_id;

	public string suit_name;

	public int combination;

	public string suit_describe;

	public int attribute_type;

	public string operation;

	public int value;

	public bool isSelect;
}
