/*
 * Row record of a tutorial picture type, title, picture name and text.
 */
using UnityEngine;

public class XmlTutorialShow
{
    public int picture_type;
    public string teach_title;
    public string picture_name;
    public string teach_text1;
}
