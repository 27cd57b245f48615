using UnityEngine;


/// <summary>
/// One row of the talent action table; the _d columns only apply to the side that reflects damage.
/// </summary>
public class XmlTalentAction
{
    public int id;//天赋id
    public string name;//名称
    public string details;//描述
    public int effect_round;//生效回合
    public int animation_control;//动画类型
    public int animation_id;//动画ID
    public int animation_control_d;//动画类型:仅限反伤方动作是自由控制时用
    public int animation_id_d;//动画ID:仅限反伤方动作是自由控制时用
}
