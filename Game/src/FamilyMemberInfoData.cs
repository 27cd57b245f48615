/// <summary>
/// Pairs a FamilyMemberInfoValue with an integer index in a list.
/// </summary>
public class FamilyMemberInfoData
{
    public FamilyMemberInfoValue value;
    public int index;
}
