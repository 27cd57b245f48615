/*
 * Row record of a buff's id, icon, name, explanation and time.
 */
using UnityEngine;
/// <summary>
/// 战争仓库
/// </summary>
public class XmlWarBuff
{
    public int buff_id;
    public string icon;
    public string buff_name;
    public string explain;
    public int buff_time;
}
