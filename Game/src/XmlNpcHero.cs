/// <summary>
/// Config row for an NPC hero: level, arms, star, quality, head photo and model ids.
/// </summary>
[TConfigPath("XMLTnpchero")]
public class XmlNpcHero
{
	public int id;

	public int level;

	public string arms;

	public int arms_id;

	public int star;

	public string quality;

	public int quality_id;

	public string head_photo_id;

	public string model_id;
}
