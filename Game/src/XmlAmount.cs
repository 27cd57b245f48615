/// <summary>
/// Maps a title level to its title text and a color id.
/// </summary>
public class XmlAmount
{
	public int title_lv;
	public string title;
	public string title_color_id;
}
