/// <summary>
/// Config row pairing a guild boss level with its personal and guild reward values.
/// </summary>
[TConfigPath("XMLTguildboss")]
public class XmlGuildBoss
{
	public int level;

	public int p_reward;

	public int g_reward;
}
