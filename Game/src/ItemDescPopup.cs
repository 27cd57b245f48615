/*
 * Opens an item-description popup. Items of category 35 go to HeroItemDescPopup, and every other
 * item goes to this ItemDescView subclass, which adds an item icon.
 */
using UnityEngine;

public class ItemDescPopup : ItemDescView
{
    /// <summary>
    /// 物品显示
    /// </summary>
    protected UIItemItemRenderer mItem;
    /// <summary>
    /// 页面初始化
    /// </summary>
    protected override void Start()
    {
        // The icon renderer is found by its child path; CommitData assigns to it.
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");

        UIEventListener.Get(this.gameObject).onClick = delegate
        {
            this.OnClose();
        };
        base.Start();
    }
    /// <summary>
    /// 提交数据
    /// </summary>
    protected override void CommitData()
    {
        base.CommitData();
        // The icon receives mData after the base class has handled the data.
        mItem.Data = mData;
    }
    public static void Show(object data, TypeEventHandler eventHandler = null, int type = 1)
    {
        // The category test covers the three data shapes: a string's first comma-separated field,
        // ItemValue.resources_type and CommonRewardValue.bid. HeroItemDescPopup resolves the same
        // three shapes.
        if ((data is string && "35" == data.ToString().Split(',')[0]) || (data is ItemValue && (data as ItemValue).resources_type == 35) || (data is CommonRewardValue && (data as CommonRewardValue).bid == 35))
        {
            HeroItemDescPopup.Show(data);
        }
        else
        {
            GameObject original = AssetManager.LoadAtControls("ItemDescPopup");
            GameObject go = UnityEngine.Object.Instantiate(original) as GameObject;
            PopupManager.AddPopup(go, true, true, null);
            ItemDescPopup script = go.GetComponent<ItemDescPopup>();
            // The type, the handler and the immediate refresh are handed to the ItemDescView base.
            script.SetData(data, type);
            script.eventHandler = eventHandler;
            script.InvalidNow();
        }
    }
}
