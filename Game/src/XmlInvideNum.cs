/// <summary>
/// Config row pairing a gold requirement with a reward and a description.
/// </summary>
[TConfigPath("XMLTinvitenum")]
public class XmlInvideNum
{
	public int need_gold;

	public string reward;

	public string description;
}
