/// <summary>
/// Holds a contest award with its explanation and two award texts.
/// </summary>
public class XmlContest
{
	public int award_id;
	public string explain;
	public string award_1;
	public string award_2;
}
