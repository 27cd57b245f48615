/// <summary>
/// Holds a city tip: key, resource, offsets, button, level and text.
/// </summary>
public class XmlCityTips
{
    public string key;
    public string resource;
    public int offsetX;
    public int offsetY;
    public int button;
    public int tips_lv;
    public string tips;
}
