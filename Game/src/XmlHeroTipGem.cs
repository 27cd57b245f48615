/// <summary>
/// Config row pairing a gem amount with an id string.
/// </summary>
[TConfigPath("XMLTherotipgem")]
public class XmlHeroTipGem
{
	public int gem;

	public string id;
}
