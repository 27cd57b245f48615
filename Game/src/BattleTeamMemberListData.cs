/// <summary>
/// Apply列表数据
/// </summary>
public class BattleTeamMemberListData
{
    /// <summary>
    /// 值
    /// </summary>
    public BattleTeamMemberListValue value;

    /// <summary>
    /// Selection and highlight state kept beside the member value.
    /// </summary>
    public bool isSelected;

    public bool isLight;
}
