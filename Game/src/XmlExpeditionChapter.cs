/// <summary>
/// Config row for an expedition chapter: name, area level, talk text and picture.
/// </summary>
[TConfigPath("XMLTexpeditionchapter")]
public class XmlExpeditionChapter
{
	public int id;

	public string name;

	public int area_lv;

	public string talk;

	public int chapter_pic;
}
