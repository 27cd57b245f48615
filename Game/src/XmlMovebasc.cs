/// <summary>
/// Config row for a move entry: name, photo, base value, detail settings, and attack-show and
/// comeback flags.
/// </summary>
[TConfigPath("XMLTmovebasc")]
public class XmlMovebasc
{
	public int num;

	public string move_name;

	public string move_photo;

	public int move_basc;

	public int if_detail;

	public int detail_type;

	public int if_attackshow;

	public int if_comeback;
}
