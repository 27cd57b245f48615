/*
 * Row record of a title's id, icon, name and effect text.
 */
using UnityEngine;

public class XmlTitle
{
    public int title_id;
    public string title_icon;
    public string name;
    public string effect_detail;
    public string effect_type;
}
