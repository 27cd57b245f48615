using UnityEngine;

/// <summary>
/// One row of the warehouse table, keyed by level.
/// </summary>
public class XmlWarehouse
{
    public int id1;  //存储ID
    public int level;  //规格仓库等级
    public int coins_required;  //升级消耗银币-----------------
    public int time_required;   //升级时间
    public int prosperity_value;//繁荣度----------------
    public int vault;   //保险库购买上限
    public int granary; //粮仓购买上限
    public string protect;  //城破保命上限
    public string lvup_required;    //市政厅等级
    public string lvup_limit;       //升级条件--------------
    public string lvup_gift;        //升级奖励
}
