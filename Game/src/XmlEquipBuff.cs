/// <summary>
/// Config row describing an equipment buff: id, icon, name and explanation.
/// </summary>
[TConfigPath("XMLTEquipbuff")]
public class XmlEquipBuff
{
	public int buff_id;

	public string icon;

	public string buff_name;

	public string explain;
}
