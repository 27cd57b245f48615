/// <summary>
/// Config row for a leader level with its exp, open content text and count_exp.
/// </summary>
[TConfigPath("XMLTleader_exp")]
public class XmlLeaderExp
{
	public int lv;

	public int exp;

	public string open_content;

	public int count_exp;
}
