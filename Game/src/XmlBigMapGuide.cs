/// <summary>
/// Subclass of XmlBigMap with no added fields, used as its own type.
/// </summary>
public class XmlBigMapGuide : XmlBigMap
{
}
