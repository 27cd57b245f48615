/*
 * Row record holding an item's id, name and client cost as strings.
 */
using UnityEngine;

public class XmlStrengthenGlod
{
    public string item_id;
    public string item_name;
    public string cost_client;
}
