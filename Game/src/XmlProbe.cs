/// <summary>
/// Config row for a probe: name, level, costs for 1, 10 and 30 probes, and a selection flag.
/// </summary>
[TConfigPath("XMLTprobe")]
public class XmlProbe
{
	public int probe;

	public string probe_name;

	public string probe_lv;

	public string probe_cost1;

	public string probe_cost10;

	public string probe_cost30;

	public bool selectLight;

	private int free_time;
}
