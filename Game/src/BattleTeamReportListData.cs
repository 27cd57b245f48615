/// <summary>
/// Apply列表数据
/// </summary>
public class BattleTeamReportListData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleTeamReportListValue value;
    //序号
    public int index;
}
