/// <summary>
/// Empty subclass reusing XmlBigMap's num and detail as its own row type.
/// </summary>
public class XmlBigMap4 : XmlBigMap
{
	
}
