using UnityEngine;

/// <summary>
/// One row of the treasury icon table.
/// </summary>
public class XmlTreasuryIcon
{
    public int element_id;  //	图标标识
    public string name; //	名称
    public string icon; //	图标
    public string explain;  //说明
}
