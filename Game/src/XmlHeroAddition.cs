/// <summary>
/// Config row pairing a hero addition id with its effect type string.
/// </summary>
[TConfigPath("XMLTheroaddition")]
public class XmlHeroAddition
{
	public int id;

	public string effect_type;
}
