/// <summary>
/// 门客历史记录列表
/// </summary>
public class FamilyHistoryData
{
    /// <summary>
    /// History list row with its position.
    /// </summary>
    public HistoryValue value;
    public int index;
}
