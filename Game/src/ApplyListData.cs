/// <summary>
/// Apply列表数据
/// </summary>
public class ApplyListData
{
    /// <summary>
    /// 值
    /// </summary>
    public ApplyListValue value;
    //序号
    public int index;
}
