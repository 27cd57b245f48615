/// <summary>
/// Config row pairing a slot index with an image id and a num string.
/// </summary>
[TConfigPath("XMLTslotdesc")]
public class XmlSlotDesc
{
	public int index;

	public string imageid;

	public string num;
}
