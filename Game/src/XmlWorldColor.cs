/*
 * Row record mapping an attribute id to its colour value text.
 */
using UnityEngine;

public class XmlWorldColor
{
    public int id;  //	属性id
    public string color_value;   //	属性中文
}
