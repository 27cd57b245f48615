/// <summary>
/// Config row for a level-up tip: level, open count and tip text.
/// </summary>
[TConfigPath("XMLTlevelup_tip")]
public class XmlLevelupTip
{
	public int id;

	public int level;

	public int open_num;

	public string open_tips;
}
