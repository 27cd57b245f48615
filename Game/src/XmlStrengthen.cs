/// <summary>
/// Holds an equipment strengthening item: attack, defense and hp values, plus crit coefficient
/// text.
/// </summary>
public class XmlStrengthen
{
	public int item_id;
	public string item_name;
	public int equip_phy_att;
	public int equip_phy_def;
	public int equip_magic_att;
	public int equip_magic_def;
	public int equip_hp;
	public string crit_coefficient;
}
