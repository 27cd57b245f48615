/// <summary>
/// Apply列表数据
/// </summary>
public class BattleTeamJoinListData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleTeamJoinListValue value;
    //序号
    public int index;
}
