/*
 * Shows a scrolling list that explains one warehouse level's figures. Show keeps a single
 * instance, creating and registering it on first use, and later calls only swap the data and
 * invalidate it. CommitData builds underscore-joined string rows from an XmlWarehouse for the item
 * renderer and ignores any other data type.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class BuildQuestionPopup : Popup
{
    private static BuildQuestionPopup mInstance;
    private System.Object mData;
    private UILabel mTitle;
    private UIListContent mListContent;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Title/Label").text = XmlModel.GetLanguage("generalsHeroPopu_xiangxi");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("BuildQuestionItemRenderer", "City");
        UIButton btnClose = UnityHelper.GetButton(transform, "Close");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UnityHelper.GetLabel(btnClose.transform, "Label").text = XmlModel.GetLanguage("com_off");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null && mData is XmlWarehouse)
        {
            XmlWarehouse value = mData as XmlWarehouse;
            // For vault 500, granary 800 and protect "3_1|4_2", the rows are "2_0_500", "3_1_800",
            // "4_2_800" and "30_0_800". The granary figure is appended to every protect entry.
            List<string> list = new List<string>();
            var protects = value.protect.Split('|');
            var row = "2_0_" + value.vault;
            list.Add(row);
            for (int i = 0; i < protects.Length; i++)
            {
                row = protects[i] + "_" + value.granary;
                list.Add(row);
            }
            row = "30_0_" + value.granary;
            list.Add(row);
            mListContent.DataProvider = new ListCollection(list);
        }
    }

    private void OnClose()
    {
        // Clearing the instance makes the next Show build and register a new popup.
        mInstance = null;
        PopupManager.RemovePopup(gameObject);
    }

    public static void Show(System.Object data)
    {
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BuildQuestionPopup", "City");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(go);
            mInstance = go.GetComponent<BuildQuestionPopup>();
        }
        // If the popup is already open, its data is replaced and the list is rebuilt in place.
        mInstance.mData = data;
        mInstance.InvalidNow();
    }
}
