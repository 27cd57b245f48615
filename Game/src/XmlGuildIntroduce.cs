/// <summary>
/// Config row pairing an id with a guild introduction text.
/// </summary>
[TConfigPath("XMLTguildintrodu")]
public class XmlGuildIntroduce
{
	public int id;

	public string text;
}
