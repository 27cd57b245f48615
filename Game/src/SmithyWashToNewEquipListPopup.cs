/*
 * Popup that lists candidate items in a tiled grid, with a tip shown when the list is empty. Show
 * creates it with the items and a callback. Choosing an entry opens SmithyWashToNewItemShowPopup;
 * when that popup reports back, this one removes itself and passes the chosen item to the
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmithyWashToNewEquipListPopup : Popup
{
    public List<ItemValue> mItemData;
    public EventHandler eventHandler;

    private UIListLayoutTiled mListContent;
    private ListCollection mListData;
    private UILabel mTips;
    
    protected override void Start()
    {
        UIButton btnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIPanel scrollView = UnityHelper.Get<UIPanel>(transform, "ScrollView");
        mListContent = scrollView.GetComponentInChildren<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mListContent.EventHandler = new TypeEventHandler(OnChooseItem);
        mTips = UnityHelper.GetLabel(transform, "Tips");
        mTips.text = XmlModel.GetLanguage("smithy_enchantMeiyouheshi");
        base.Start();
    }
    /// <summary> 填充数据</summary>
    protected override void CommitData()
    {
        if (mItemData != null)
        {
            // The tip is visible only for an empty list; a null list leaves both the list and the
            // tip untouched.
            mListContent.DataProvider = new ListCollection(mItemData);
            mTips.gameObject.SetActive(mItemData.Count <= 0);
        }

    }

    private void OnChooseItem(string type, object data)
    {
            ItemValue itemValue = (ItemValue)data;
              SmithyWashToNewItemShowPopup.Show(itemValue, new TypeEventHandler(CloseEventHander));
    }


    private void CloseEventHander(string type, object data)
    {

        // The popup is removed first. Then data, which is the item sent by the detail popup, goes
        // to eventHandler, which must not be null.
        OnClose();
        eventHandler(data);

    }


    private void OnClose()
    {
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(List<ItemValue> value, EventHandler handler)
    {
        GameObject perfb = AssetManager.LoadAtModule("SmithyWashToNewEquipListPopup", "Smithy");
        GameObject item = GameObject.Instantiate(perfb) as GameObject;
        SmithyWashToNewEquipListPopup popup = item.GetComponent<SmithyWashToNewEquipListPopup>();
        PopupManager.AddPopup(item);
        popup.mItemData = value;
        popup.eventHandler = handler;
        popup.InvalidNow();
    }
}
