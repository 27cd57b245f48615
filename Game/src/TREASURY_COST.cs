/// <summary>
/// One treasury cost, parsed from "type_num".
/// </summary>
public struct TREASURY_COST
{
    public int type;

    public int num;
}
