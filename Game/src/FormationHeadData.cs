/// <summary>
/// Plain holder of an id, a position, and light and selected flags.
/// </summary>
public class FormationHeadData
{
    public int id;
	public int pos;
    public bool isLight;
    public bool isSelected;
}
