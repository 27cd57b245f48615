/// <summary>
/// Plain data record with public fields and no behavior: an integer type code, two values held as
/// strings, and integer index, intensifyLv and equipId.
/// </summary>
public class SmithyAttributeItemValue
{
    public int type;
    public string baseValue;
    public string addValue;
    public int index;
    public int intensifyLv;
    public int equipId;
}
