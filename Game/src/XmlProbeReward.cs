/// <summary>
/// Config row for a probe reward: probe id, reward string, name, show and colour values.
/// </summary>
[TConfigPath("XMLTprobe_reward")]
public class XmlProbeReward
{
	public int id;

	public int probe;

	public string probe_reward;

	public string name;

	public int probe_show;

	public int probe_colour;
}
