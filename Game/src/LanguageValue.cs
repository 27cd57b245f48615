/// <summary>
/// Pairs an XmlLangue entry with a selection flag, both set through the constructor.
/// </summary>
public class LanguageValue
{
	public XmlLangue xml;
	
	public bool isSelect;
	
	public LanguageValue(XmlLangue xml,bool isSelect)
	{
		this.xml = xml;
		this.isSelect = isSelect;
	}
}
