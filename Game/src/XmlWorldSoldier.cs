using System;
using UnityEngine;

/// <summary>
/// One row of the world soldier table.
/// </summary>
public class XmlWorldSoldier
{
    public string key;	//            表ID
    public int technology_id;//    科技ID
    public string name;//         名称
    public int level;//          科技等级
    public string upgrade_limit;	//升级条件C#端
    public string description;//  描述
    public int effect_type;//    主体类型
    public string operation;//   操作类型
    public int value;//          基础值
    public string cost;//        升级消耗
    public int time_required;//  建造时间C#端
    public float prosperity_value;//繁荣度C#端
    public string lvup_gift;	//升级获得C#端
    /// <summary>
    /// The second '_' token of lvup_gift, so "3_50" gives 50.
    /// </summary>
    public int exp
    {
        get { return int.Parse(lvup_gift.Split('_')[1]); }
    }
}
