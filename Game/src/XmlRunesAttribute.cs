/// <summary>
/// Config row giving a rune attribute's name together with its num and yhnum values.
/// </summary>
[TConfigPath("XMLTrunesattribute")]
public class XmlRunesAttribute
{
	public int id;

	public string name;

	public int num;

	public int yhnum;
}
