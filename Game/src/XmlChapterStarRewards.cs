/// <summary>
/// Holds a chapter's star rewards: max stars and three star thresholds, each with reward text.
/// </summary>
public class XmlChapterStarRewards
{
	public int id;
	public int chapter_id;
	public string name;
	public int max_star_num;
	public int first_need_star;
	public string first_rewards;
	public int second_need_star;
	public string second_rewards;
	public int third_need_star;
	public string third_rewards;
}
