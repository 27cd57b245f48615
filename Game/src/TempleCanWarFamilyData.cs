/// <summary>
/// 占领家族列表数据
/// </summary>
public class TempleCanWarFamilyData
{
    /// <summary>
    /// 值
    /// </summary>
    public TempleCanWarFamilyValue value;
    //序号
    public int index;
}
