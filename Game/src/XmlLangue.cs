/// <summary>
/// Config row for a language flag setting: id, name, title, tip and image.
/// </summary>
[TConfigPath("XMTlflagsettings")]
public class XmlLangue
{
	public string id;

	public string name;

	public string title;

	public string tip;

	public string img;
}
