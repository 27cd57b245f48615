using UnityEngine;

/// <summary>
/// One row of the war hall table, keyed by level.
/// </summary>
public class XmlWarhall
{
    public int level; //值厅等级
    public int prison;  //牢房基础容量
    public int aggregation; //聚义厅基础容量
    public string lvup_required;    //市政厅等级
    public int time_required;
    public string lvup_gift;
    public int buff_limit;      //buff数量上限
    public int prosperity_value; //繁荣度
}
