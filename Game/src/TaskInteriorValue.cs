/// <summary>
/// A mission of the interior board as its list shows it.
/// </summary>
public class TaskInteriorValue
{
    public int id;
    public NeiZhengValue data;
    public XmlAdminMission xml;
    public bool isQuickFinish;
    public bool isStartOrFinish;
    public bool isSelect;
}
