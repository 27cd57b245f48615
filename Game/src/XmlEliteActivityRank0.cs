/// <summary>
/// Subclass of XmlEliteActivityRank with no added fields, used as a separate type.
/// </summary>
public class XmlEliteActivityRank0 : XmlEliteActivityRank
{

}
