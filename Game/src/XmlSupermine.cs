using UnityEngine;

/// <summary>
/// One row of the mine table; exist_time is in minutes and res_output in units of ten thousand.
/// </summary>
public class XmlSupermine
{
    public int id; //矿脉表id
    public string name; //名称
    public string icon; //图标
    public int exist_time; //存在时间（min）
    public int res_output; //容量（万）
    public int res_type; //资源类别
    public int basic_weight; //矿脉权重基础值（%）
    public int setout_limit; //开局生成矿物的个数限制
}
