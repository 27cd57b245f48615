/// <summary>
/// 家族ICON列表数据
/// </summary>
public class FamilyIconData
{
    /// <summary>
    /// 位置
    /// </summary>
    public int pos;
    //序号
    public int index;
    //是否选中
    public bool isSelected;
    //是否开启
    public int lvOpen;
    //是否符合
    public bool isAccord;
}
