/// <summary>
/// Config row for a family task: content, award, silver cost, ratio, icon and a current-task flag.
/// </summary>
[TConfigPath("XMLTfamilytask")]
public class XmlFamilyTask
{
	public int task_id;

	public string task_content;

	public string award_content;

	public string cost_silver;

	public int ratio;

	public string head_icon;

	public bool isNowTask;
}
