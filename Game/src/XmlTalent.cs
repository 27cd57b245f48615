using UnityEngine;


/// <summary>
/// One row of the talent table; condition_id is kept as text, not parsed here.
/// </summary>
public class XmlTalent
{
    public int id; //天赋id
    public int source_id;// 武将id
    public string name; //天赋名字
    public string condition; //生效条件
    public string condition_id; //条件ID
    public string details; //天赋描述
    public int effect_type; //主体类型
    public string operation; //操作类型
    public int value; //数值
    public int animation_control; //动画类型
    public int animation_id; //动画ID
    /// <summary>
    /// Only 0 to 3 are meaningful; 3 combines the effects of 1 and 2.
    /// </summary>
    public int conctrl_if_client; //客户端控制 0 不控制 1 飘字 2 动画 3 飘字+动画
    public int open_qua; //开启条件
    public int view_no;//是否需要视图表现 0=不需要 1=需要
}
