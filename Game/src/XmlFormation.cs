/// <summary>
/// Config row for a formation: name, descriptions and open positions string.
/// </summary>
[TConfigPath("XMLTformation")]
public class XmlFormation
{
	public int id;

	public string name;

	public string desc;

	public string open_position;

	public string desc_2;

	public string desc_3;
}
