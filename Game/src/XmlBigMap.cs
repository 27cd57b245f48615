/// <summary>
/// Base shape shared by the big map tables: a number and its detail text.
/// </summary>
public class XmlBigMap
{
    public int num;
    public string detail;
}
