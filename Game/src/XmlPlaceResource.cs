/// <summary>
/// Config row pairing a city id and its explanation with a place string.
/// </summary>
[TConfigPath("XMLTplaceresource")]
public class XmlPlaceResource
{
	public string city_id;

	public string city_explain;

	public string place;
}
