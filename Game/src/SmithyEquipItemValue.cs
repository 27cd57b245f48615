/// <summary>
/// Plain data record with no behavior, holding an array of ItemValue entries and the integer field
/// isLight.
/// </summary>
public class SmithyEquipItemValue
{
    public ItemValue[] item;
    public int isLight;
}
