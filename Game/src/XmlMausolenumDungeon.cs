/// <summary>
/// Config row for a mausoleum dungeon: level, open points and tips, point total, monster count and
/// rewards.
/// </summary>
[TConfigPath("XMLTmausoleum_dungeon")]
public class XmlMausolenumDungeon
{
	public int mausoleum_id;

	public string name;

	public int lv;

	public int open_cpoint;

	public string open_tips;

	public int cpoint_sum;

	public int monster_num;

	public string rewards;
}
