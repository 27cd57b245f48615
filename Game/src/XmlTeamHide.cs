/*
 * Row record holding an id, a type, a floor value and a position string.
 */
using UnityEngine;


public class XmlTeamHide
{
    public int id;
    public int type;
    public float floor;
    public string position;
}
