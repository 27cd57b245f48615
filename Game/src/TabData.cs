/*
 * Data for one tab of a window: display fields, open requirements, layout defaults and an event
 * handler.
 */
using UnityEngine;

public class TabData
{
    public int index;
    public bool isSelect;
    public string icon;
    public string title;
    public int depth;
    public Window window;
    public bool isDestroy;
    public bool isFlag;
    public int num;
    public int viewId;
    public int openLv;
    public int openBulidId;
    public int shopTabRage;
    public UnityEngine.Vector3 scale = UnityEngine.Vector3.one;
    /// <summary>
    /// Starts at x 100, y -40, z 0 unless the creator overrides it.
    /// </summary>
    public UnityEngine.Vector3 position = new UnityEngine.Vector3(100, -40);
    public TypeEventHandler eventHandler;

    public int ShopTabRage
    {
        get 
        {
            // Zero means unset, so index is used instead: index 3 with shopTabRage 0 gives 3, and
            // shopTabRage 7 gives 7.
            return shopTabRage == 0 ? index : shopTabRage;
        }
    }
}
