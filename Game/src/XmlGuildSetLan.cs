/// <summary>
/// Config row pairing a sequence number with a guild settings language string.
/// </summary>
[TConfigPath("XMLTguildsetted")]
public class XmlGuildSetLan
{
	public int seq_num;

	public string lan;
}
