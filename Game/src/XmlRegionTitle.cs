/// <summary>
/// Config row for a region title level: title text and color id.
/// </summary>
[TConfigPath("XMLTregiontitle")]
public class XmlRegionTitle
{
	public int title_lv;

	public string title;

	public string title_color_id;
}
