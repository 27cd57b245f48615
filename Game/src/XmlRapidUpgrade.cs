/// <summary>
/// Config row pairing an upgrade count with its cost string.
/// </summary>
[TConfigPath("XMLTrapidupgrade")]
public class XmlRapidupgrade
{
	public int up_times;

	public string cost;
}
