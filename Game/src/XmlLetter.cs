/// <summary>
/// Config row for a letter: type, repeat type, title, content, max and reward flag.
/// </summary>
[TConfigPath("XMLTletter")]
public class XmlLetter
{
	public int id;

	public string name;

	public int letter_type;

	public int repeat_type;

	public string title;

	public string content;

	public int max;

	public int hasReward;
}
