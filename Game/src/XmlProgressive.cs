/// <summary>
/// Config row for a quality advance: the quality before and after, the required level, a general
/// resource string, and one resource string each for s3 to s7.
/// </summary>
[TConfigPath("XMLTprogressive")]
public class XmlProgressive
{
	public int id;

	public string quality;

	public int quality_id;

	public string after_quality;

	public int after_quality_id;

	public string need_resource;

	public int need_lv;

	public string need_resource_s3;

	public string need_resource_s4;

	public string need_resource_s5;

	public string need_resource_s6;

	public string need_resource_s7;
}
