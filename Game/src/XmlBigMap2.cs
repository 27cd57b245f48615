/// <summary>
/// Empty subclass of XmlBigMap, giving num and detail a separate type.
/// </summary>
public class XmlBigMap2 : XmlBigMap
{
	
}
