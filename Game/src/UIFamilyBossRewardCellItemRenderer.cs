/*
 * Hosts one reward cell by adding an item renderer prefab as a child at 0.6 scale and passing it
 * the row's CommonRewardValue. The child's "Select" events open the description popup.
 */
using UnityEngine;

public class UIFamilyBossRewardCellItemRenderer : UIItemRenderer
{
    private UIItemItemRenderer mItem;

    protected override void Start()
    {
        var original = AssetManager.LoadAtControls("ItemItemRender");
        var gameObject = NGUITools.AddChild(base.gameObject, original);
        mItem = gameObject.GetComponent<UIItemItemRenderer>();
        mItem.eventHandler = Handler;
        gameObject.transform.localScale = new Vector2(0.6f, 0.6f);
        base.Start();
    }

    /// <summary>
    /// Only a "Select" event with data present opens the popup, and it shows this row's reward
    /// rather than the child's own data.
    /// </summary>
    private void Handler(string name, object data)
    {
        if (mData != null && name == "Select")
        {
            ItemDescPopup.Show(mData, null, 1);
        }
    }

    protected override void CommitData()
    {
        if (mData == null)
        {
            return;
        }

        var commonRewardValue = mData as CommonRewardValue;
        mItem.Data = commonRewardValue;
    }
}
