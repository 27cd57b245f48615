/*
 * Shows a level-up popup. Show loads and instantiates the prefab, registers it with PopupManager,
 * stores the level and orders, then calls InvalidNow. CommitData writes them to the labels Start
 * found, with the level going through the "com_lv" language format.
 */
using UnityEngine;

/// <summary>
/// 主公升级提示框: shows the lord's new level and the orders he now holds. A click anywhere
/// closes it.
/// </summary>
public class LevelUpPopup : Popup
{
    private int mLevel;
    private int mOrders;
    private UILabel mLblLevel;
    private UILabel mLblOrders;

    protected override void Start()
    {
        mLblLevel = UnityHelper.GetLabel(transform, "Level");
        mLblOrders = UnityHelper.GetLabel(transform, "Orders");
        // The click handler sits on the popup's root object, so a click on it closes the popup.
        UIEventListener.Get(gameObject).onClick = (GameObject go) =>
        {
            OnClose();
        };
        base.Start();
    }

    protected override void CommitData()
    {
        mLblLevel.text = string.Format(XmlModel.GetLanguage("com_lv"), mLevel);
        mLblOrders.text = mOrders.ToString();
    }

    public static void Show(int level, int orders)
    {
        GameObject prefab = AssetManager.LoadAtControls("LevelUpPopup");
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        PopupManager.AddPopup(go, true, true, null);
        LevelUpPopup popup = go.GetComponent<LevelUpPopup>();
        popup.mLevel = level;
        popup.mOrders = orders;
        popup.InvalidNow();
    }
}
