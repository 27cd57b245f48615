using UnityEngine;

/// <summary>
/// One row of the speciality config table.
/// </summary>
public class XmlSpeciality
{
    public int stunt_id;//技巧ID
    public int source_id;//武将ID
    public string stunt;//武将当前技巧描述
    public string stunt_name;//技巧名
}
