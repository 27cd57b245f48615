using UnityEngine;

/// <summary>
/// One row of the strengthen table; each stat has a lower and upper bound for the amount added.
/// </summary>
public class XmlStrengthenUp
{
    public int item_id;//物品ID
    public string item_name;//物品名称
    public int atk_mix;//增加攻击力下限
    public int atk_max;//增加攻击力上限
    public int def_mix;//增加物防下限
    public int def_max;//增加物防上限
    public int m_atk_mix;//增加法攻下限
    public int m_atk_max;//增加法攻上限
    public int m_def_mix;//增加法防下限
    public int m_def_max;//增加法防上限
    public int hp_mix;//增加生命下限
    public int hp_max;//增加生命上限
    /// <summary>
    /// Only a single value is kept here, with no matching upper bound.
    /// </summary>
    public int strengthen_add;//增加强化值下限
}
