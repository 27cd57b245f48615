/// <summary>
/// Holds one XmlGuildSetLan entry with selection and last-item flags.
/// </summary>
public class FamilyLanListData
{
    public bool isSelected;
    public bool isLast;
    public XmlGuildSetLan xml;
}
