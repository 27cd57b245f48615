/// <summary>
/// 家族列表数据
/// </summary>
public class BattleCityWarOrderInfoData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleCityWarOrderInfoValue value;
    //序号
    public int index;
}
