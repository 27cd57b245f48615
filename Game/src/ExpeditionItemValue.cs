//  =============================================
//  描述:远征item数据
//  创建时间:2017-08-04
//  =============================================
public class ExpeditionItemValue
{
    /// <summary>
    /// Pairs an NpcListValue with a flag marking whether it is selected.
    /// </summary>
    public NpcListValue npcListValue;
    public bool isSelected;
}
