/// <summary>
/// 家族列表数据
/// </summary>
public class BattleCityFamilyInfoData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleCityFamilyInfoValue value;
    //序号
    public int index;
}
