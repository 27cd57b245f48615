/// <summary>
/// 家族列表数据
/// </summary>
public class BattleCityApplyInfoBaseData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleCityApplyInfoBaseValue value;
    //序号
    public int index;
}
