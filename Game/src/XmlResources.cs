/// <summary>
/// Config row for a resource node: name, mine type, level, amount, type, output, soldier, level
/// limit and photo.
/// </summary>
[TConfigPath("XMLTresources")]
public class XmlResources
{
	public int id;

	public string res_name;

	public int mine_type;

	public int res_lv;

	public int res_num;

	public int res_type;

	public int res_output;

	public string soldier;

	public int soldier_id;

	public int lv_limit;

	public string res_photo;
}
