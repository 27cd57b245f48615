/// <summary>
/// Config row pairing an attribute type with its level-up string.
/// </summary>
[TConfigPath("XMLTrunes_attribute_preview")]
public class XmlRunesAttributePreview
{
	public int attribute_type;

	public string lvup;
}
