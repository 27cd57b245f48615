/// <summary>
/// Config row for a guild box: quality, name, icon, receive countdown, two reward strings and
/// detail.
/// </summary>
[TConfigPath("XMLTguildbox")]
public class XmlGuildBox
{
	public int id;

	public int quality_id;

	public string box_name;

	public string box_icon;

	public int receive_countdown;

	public string reward1;

	public string reward2;

	public string detail;
}
