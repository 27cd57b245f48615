/// <summary>
/// Config row for a notification: description, timing, day and time strings, contents and cooling
/// time.
/// </summary>
[TConfigPath("XMLTnotification")]
public class XmlNotification
{
	public int id;

	public string dec;

	public int on_time;

	public string day;

	public string time;

	public string contents;

	public int Cooling_time;
}
