/// <summary>
/// Apply列表数据
/// </summary>
public class BattleTeamAwardListData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleTeamAwardListValue value;
    //序号
    public int index;
}
