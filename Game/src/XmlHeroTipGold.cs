/// <summary>
/// Config row pairing a level and a gold amount with an id string.
/// </summary>
[TConfigPath("XMLTherotipgold")]
public class XmlHeroTipGold
{
	public int lv;

	public int gold;

	public string id;
}
