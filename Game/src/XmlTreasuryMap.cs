using UnityEngine;

/// <summary>
/// One row of the treasury map table; coordinate is kept as raw text.
/// </summary>
public class XmlTreasuryMap
{
    public int sort;   //序号
    public int map_id;   //秘境ID
    public int element_id;   //元素类型标识
    public string name;   //名称
    public string tre_icon;  //图标
    public string coordinate; //元素坐标
}
