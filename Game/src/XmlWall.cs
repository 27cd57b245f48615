using UnityEngine;

/// <summary>
/// One row of the wall table, keyed by level.
/// </summary>
public class XmlWall
{
    public int level;//	练兵厂等级
    public int coins_required;//	升级消耗银币
    public int time_required;//	升级时间
    public int prosperity_value; //	繁荣度	!
    public int wall_durable;//	城墙耐久
    public int quick_upgrade;//	是否可加速
    public string lvup_required;//	市政厅等级
    public int save_soldier;//	城破保留兵力
    public string lvup_limit;//	升级条件	!
    /// <summary>
    /// Kept as raw text; it is not parsed in this class.
    /// </summary>
    public string lvup_gift;//	升级奖励
}
