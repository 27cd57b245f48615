/// <summary>
/// Config row for one rune level: a strengthen value and, for each of six s-tiers, an upgrade
/// string and a sell string.
/// </summary>
[TConfigPath("XMLTrunesstrengthen_sell")]
public class XmlRunesStrengthenSell
{
	public int runes_lv;

	public int strengthen;

	public string s1_upgrade;

	public string s1_sell;

	public string s2_upgrade;

	public string s2_sell;

	public string s3_upgrade;

	public string s3_sell;

	public string s4_upgrade;

	public string s4_sell;

	public string s5_upgrade;

	public string s5_sell;

	public string s6_upgrade;

	public string s6_sell;
}
