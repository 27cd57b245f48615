/// <summary>
/// Bundles a TechValue, its XmlAllianceTechnology record and a selection flag.
/// </summary>
public class FamilyTechData
{
    public TechValue techValue;

    public bool isSelected;

    public XmlAllianceTechnology xml;
}
