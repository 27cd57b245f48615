/// <summary>
/// Config row for a munitions entry: name, number, type, give id and count.
/// </summary>
[TConfigPath("XMLTmunitions")]
public class XmlMunitions
{
	public int id;

	public string name;

	public int number;

	public int munitions_type;

	public int give_id;

	public int num;
}
