/// <summary>
/// Config row for a special resource monster: hero level and quality, name, army and its total,
/// rewards and photo.
/// </summary>
[TConfigPath("XMLTresources_monster_special")]
public class XmlResourcesMonsterSpecial
{
	public int id;

	public int hero_lv;

	public int hero_quality;

	public string enemy_name;

	public string army;

	public int sum_army;

	public string reword;

	public string reword_client;

	public string monster_photo;
}
