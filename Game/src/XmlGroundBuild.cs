/// <summary>
/// Internal config row for a ground build slot: name, land type, images and flags.
/// </summary>
[TConfigPath("XMLTgroundbuild")]
internal class XmlGroundBuild
{
	public int id_num;

	public string name;

	public int land_type;

	public string land_photo;

	public string bg;

	public int move;

	public int unopen;
}
