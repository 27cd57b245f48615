/// <summary>
/// 家族列表数据
/// </summary>
public class BattleCityRankingInfoListData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleCityRankingInfoListValue value;
    //序号
    public int index;
}
