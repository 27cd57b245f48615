/// <summary>
/// Adds nothing to XmlEliteActivityRank; a distinct type sharing its fields and GetReward.
/// </summary>
public class XmlEliteActivityRank1 : XmlEliteActivityRank
{

}
