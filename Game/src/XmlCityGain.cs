/// <summary>
/// Holds a city's name and its timed award text.
/// </summary>
public class XmlCityGain
{
    public int city_id;
    public string city_name;
    public string time_award;
}
