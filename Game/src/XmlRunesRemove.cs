/// <summary>
/// Config row giving the weight and removal cost for a runes_start value.
/// </summary>
[TConfigPath("XMLTrunesremove")]
public class XmlRunesRemove
{
	public int runes_start;

	public int start_weight;

	public string remove_cost;
}
