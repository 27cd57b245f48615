using System;
using UnityEngine;

/// <summary>
/// One row of the technology table.
/// </summary>
public class XmlTechnology
{
    public string order_id;//	科技顺序
    public int id;//	科技ID
    public string name;//	名称
    public int level;//	科技等级
    public string upgrade_limit;//	升级条件
    public string description;//	描述
    public int effect_type;//	主体类型
    public string operation;//	操作
    public int value;//	基础值
    public string cost;//	升级消耗
    public int time_required;//	建造时间
    public float prosperity_value;//	繁荣度
    public string lvup_gift;//	升级获得
    /// <summary>
    /// lvup_gift must be "a_b"; the second token is the experience, so "3_50" gives 50. A missing
    /// token throws.
    /// </summary>
    public int exp
    {
        get{ return int.Parse(lvup_gift.Split('_')[1]); }
    }
}
