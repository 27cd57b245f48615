/// <summary>
/// Config row holding a single reward string.
/// </summary>
[TConfigPath("XMLTinvitereward")]
public class XmlInvideReward
{
	public string reward;
}
