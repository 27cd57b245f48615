/// <summary>
/// Holds one level of an alliance technology: exp needed, donation, level limit, member and
/// addition values.
/// </summary>
public class XmlAllianceTechnology
{
	public int id;
	public int technology_id;
	public string technology_name;
	public string technology_explain;
	public int technology_lv;
	public int need_exp;
	public int donate;
	public int limit_lv;
	public int member;
	public int addition;

}
