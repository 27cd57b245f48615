/*
 * Row record: style id, image name, with, height and font colour text.
 */
using UnityEngine;

public class XmlStyle
{
    public int id;
    public string img;
    public int with;
    public int height;
    public string fontcolor;
}
