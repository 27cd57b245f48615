using UnityEngine;

/// <summary>
/// One row of the treasury element table.
/// </summary>
public class XmlTreasuryElement
{
    public int element_id;  //	地图类型标识
    public string name; //	名称
    public int element_type;    //	是否存在过程中
    public int treasury_date;   //	开启奖励的功能
    public string explain;  //	说明
}
