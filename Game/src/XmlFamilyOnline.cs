/// <summary>
/// Config row pairing an online id string with its explanation text.
/// </summary>
[TConfigPath("XMLTfamilyonline")]
public class XmlFamilyOnline
{
	public string online_id;

	public string online_explain;
}
