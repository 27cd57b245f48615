/*
 * Row record linking a map id to its display icon name.
 */
using UnityEngine;

public class XmlTreasuryWin
{
    public int map_id;
    public string displayicon;
}
