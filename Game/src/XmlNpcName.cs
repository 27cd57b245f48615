/// <summary>
/// Config row pairing an id with an NPC name.
/// </summary>
[TConfigPath("XMLTnpcname")]
public class XmlNpcName
{
	public int id;

	public string name;
}
