/// <summary>
/// Config row for a seven-day task: open day, page, title, content, ratio, reward and jump.
/// </summary>
[TConfigPath("XMLTsevendays")]
public class XmlSevenTasks
{
	public int id;

	public int open_day;

	public int task_page;

	public string task_title;

	public string content;

	public int ratio;

	public string reward;

	public int jump;
}
