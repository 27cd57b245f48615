/*
 * Shows a popup listing the entries of mData.listVO, one numbered row each, with fixed captions
 * set in Start. Show creates a single shared instance on first use and hands it the data; Close or
 * Hide removes it and clears that instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyTianxiaJoinerPopup : UIAutoCommitBehaviour
{
    public static FamilyTianxiaJoinerPopup mInstance;
    private UIButton mBtnClose;
    private UILabel mLblClose;
    private UILabel mLblTitle;
    private UILabel mLblName;
    private UILabel mLblLevel;
    private UILabel mLblNum;
    private UIListContent mList;

    /// <summary>
    /// Data read by CommitData; Show overwrites it on every call, including with null.
    /// </summary>
    public FamilyBattleTeamJoinValue mData;

    protected override void Start()
    {
        this.mBtnClose = UnityHelper.GetButton(base.transform, "Btn_close");
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.Close));

        this.mLblClose = UnityHelper.GetLabel(base.transform, "Btn_close/Label");
        this.mLblTitle = UnityHelper.GetLabel(base.transform, "Title");
        this.mLblName = UnityHelper.GetLabel(base.transform, "ListTitle/Name");
        this.mLblLevel = UnityHelper.GetLabel(base.transform, "ListTitle/Level");
        this.mLblNum = UnityHelper.GetLabel(base.transform, "ListTitle/Num");

        this.mLblClose.text = XmlModel.GetLanguage("family_close");
        this.mLblTitle.text = XmlModel.GetLanguage("family_tianxiaFamilyHaveJoin");
        this.mLblName.text = XmlModel.GetLanguage("family_tianxiaFamilyName");
        this.mLblLevel.text = XmlModel.GetLanguage("family_techName1");
        this.mLblNum.text = XmlModel.GetLanguage("family_tianxiaFamilyMemberNum");

        this.mList = UnityHelper.Get<UIListContent>(base.transform, "ListJoiner/List");
        this.mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaJoinerItemRenderer", "Family");
        this.mList.DataProvider = new ListCollection();

        base.Start();
    }

    /// <summary>
    /// Builds one row per listVO entry with a 1-based index: three entries become rows 1, 2 and 3.
    /// Rows are added to whatever the list already holds; a null or empty mData adds nothing and
    /// skips the animation call.
    /// </summary>
    protected override void CommitData()
    {
        if (this.mData != null && this.mData.listVO != null && this.mData.listVO.Length > 0)
        {
            for (int i = 0; i < this.mData.listVO.Length; i++)
            {
                BattleTeamJoinListData item = new BattleTeamJoinListData();
                item.value = this.mData.listVO[i];
                item.index = i + 1;
                this.mList.DataProvider.Add(item);
            }
            this.mList.InvalidAnimateNow(2);
        }
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(this.gameObject, true, true, parent);
    }

    /// <summary>
    /// Wired directly to the close button, so both the button and Hide play the close sound;
    /// mInstance is cleared so a later Show builds a new popup.
    /// </summary>
    private void Close()
    {
        AudioManager.PlayCloseSound();
        FamilyTianxiaJoinerPopup.mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Only the first call loads and opens the prefab; later calls reuse the open popup. mData is
    /// set before InvalidNow because CommitData reads it.
    /// </summary>
    public static void Show(FamilyBattleTeamJoinValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (FamilyTianxiaJoinerPopup.mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyTianxiaJoinerPopup", "Family");
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(go);
            FamilyTianxiaJoinerPopup.mInstance = obj.GetComponent<FamilyTianxiaJoinerPopup>();
            FamilyTianxiaJoinerPopup.mInstance.Open(parent);
        }
        FamilyTianxiaJoinerPopup.mInstance.mData = val;
        FamilyTianxiaJoinerPopup.mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (FamilyTianxiaJoinerPopup.mInstance != null)
        {
            FamilyTianxiaJoinerPopup.mInstance.Close();
        }
    }

    protected void OnDestroy()
    {

    }
}
