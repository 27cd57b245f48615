/// <summary>
/// Config row for a resource monster: hero level and quality, name, army, personal and union reward
/// strings, photos and power.
/// </summary>
[TConfigPath("XMLTresources_monster")]
public class XmlResourcesMonster
{
	public int id;

	public int hero_lv;

	public int hero_quality;

	public string enemy_name;

	public string army;

	public string reword;

	public string reword_client;

	public string union_reword;

	public string monster_photo;

	public int power_num;

	public string headphoto;
}
