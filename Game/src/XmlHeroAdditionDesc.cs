/// <summary>
/// Internal config row describing a hero addition: text, factor, type, technology id and show flag.
/// </summary>
[TConfigPath("XMLThero_addition_des")]
internal class XmlHeroAdditionDesc
{
	public int id;

	public string desc;

	public int factor;

	public int type;

	public string technology_id;

	public int if_show;
}
