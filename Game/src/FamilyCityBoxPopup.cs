/*
 * Lists chest contents read from a language entry. CommitData splits the entry on '|' and adds
 * each piece as a list row. Clicking a row splits its text on ',' to decide whether to open an
 * item description. A click on the popup's root object closes it, and OnClose clears the single
 * instance kept in mInstance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyCityBoxPopup : Popup
{
    private static FamilyCityBoxPopup mInstance=null;

    private UILabel mLblDesc = null;
    private UIListContent mList = null;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform,"Desc");

        mLblDesc.text = XmlModel.GetLanguage("family_cityCityBoxDesc");

        mList = UnityHelper.Get<UIListContent>(transform,"ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mList.eventHandler = OnClickItem;
        mList.DataProvider = new ListCollection();

        // Clicks on the root object close the popup through OnClose.
        UIEventListener.Get(gameObject).onClick= delegate(GameObject go) 
        {
            OnClose();
        };

        base.Start();
    }

    private void OnClickItem(string type, object data)
    {
        // For a row "21,500" the first field is "21", and 500 is parsed as the id to describe.
        // Rows with any other first field do nothing.
        string[] tips=data.ToString().Split(',');
        if (tips[0] == "7" || tips[0] == "21")
        {
            ItemDescPopup.Show(int.Parse(tips[1]),null,1);
        }
    }

    protected override void CommitData()
    {
        string datas = XmlModel.GetLanguage("family_cityCityBoxData");
        string[] list=datas.Split('|');
        // Cleared first so repeated refreshes do not duplicate rows.
        mList.DataProvider.Clear();
        for (int i = 0; i < list.Length; i++)
        {
            mList.DataProvider.Add(list[i]);
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(gameObject, true, true, parent);
    }

    protected override void OnClose()
    {
        base.OnClose();
        // Cleared after base.OnClose so the next Show builds a new popup.
        mInstance = null;
    }

    public static void Show()
    {
        // Reuses an open popup and only refreshes it; the prefab is loaded only when none exists.
        if (mInstance == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("FamilyCityBoxPopup","Family");
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            mInstance = go.GetComponent<FamilyCityBoxPopup>();
            mInstance.Open();
        }
        mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            mInstance.OnClose();
        }
    }

    protected void OnDestroy()
    {

    }
}
