/// <summary>
/// Wraps one AllPerFamilyValue with isMore, selection and list index state.
/// </summary>
public class AllPerFamilyData
{
    public AllPerFamilyValue familyValue;

    public bool isMore;

    public bool isSelected;
    public int index;
}
