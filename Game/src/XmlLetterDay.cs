/// <summary>
/// Config row pairing an integer key with a letter day name.
/// </summary>
[TConfigPath("XMLTletterday")]
public class XmlLetterDay
{
	public int key;

	public string name;
}
