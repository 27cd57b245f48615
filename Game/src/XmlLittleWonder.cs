/// <summary>
/// Config row for a little wonder: coordinate, name, buff text and value, two sprites and hero
/// text.
/// </summary>
[TConfigPath("XMLTlwonder")]
public class XmlLittleWonder
{
	public int lwonder_id;

	public string coordinate;

	public string lwonder_name;

	public string buff_explaination;

	public string buff_value;

	public string sprite1;

	public string sprite2;

	public string hero_explaination;
}
