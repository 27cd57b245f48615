/*
 * Shows a popup with two linked views of a roster: a list of registered members built from
 * mData.List_register and a grid filled from mData.List_troupe. Show keeps one shared instance and
 * hands it new data, and CommitData rebuilds the list and resets all selection state. Clicking a
 * list head either selects that member and lights the grid through SetAllLight, or, after
 * SetTopLight has run, sends a position request for that member. The save button sends a request
 * for the selected member and stays disabled until SetDeleteBtnState enables it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyTianxiaChangePopup : UIAutoCommitBehaviour
{
    public static FamilyTianxiaChangePopup mInstance;
    public bool isAdd = true;
    public FamilyBattleTeamMemberValue mData;
    private UIListContent mListMember;
    private FamilyGridController mGrid;
    private UIButton mBtnClose;
    private UIButton mBtnSave;
    private UILabel mLblTopTitle;
    private UILabel mLblMemberTitle;
    private UILabel mLbLSave;
    private UILabel mLblMiddleTitle;
    private GameObject mGoHead;

    /// <summary>
    /// User_id of the member picked in the list; 0 means none is selected, and CommitData resets it
    /// to 0.
    /// </summary>
    public int nowSelectedId = 0;

    /// <summary>
    /// True after SetTopLight until the next CommitData; while true, list clicks send a request
    /// with emptyPos instead of changing the selection.
    /// </summary>
    private bool isTopLight = false;
    private int emptyPos = 0;

    protected override void Start()
    {
        this.mListMember = UnityHelper.Get<UIListContent>(base.transform, "Top/ListMember/List");
        this.mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaHeadItemRenderer", "Family");
        this.mListMember.DataProvider = new ListCollection();
        this.mListMember.eventHandler = new TypeEventHandler(this.OnClickTopHead);

        this.mGrid = UnityHelper.Get<FamilyGridController>(base.transform, "MemberGroup");

        this.mBtnClose = UnityHelper.GetButton(base.transform, "Btn_close");
        EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));

        this.mBtnSave = UnityHelper.GetButton(base.transform, "Btn_OK");
        EventDelegate.Add(this.mBtnSave.onClick, new EventDelegate.Callback(this.OnClickSave));
        this.mLbLSave = UnityHelper.GetLabel(base.transform, "Btn_OK/Label");
        this.mLbLSave.text = XmlModel.GetLanguage("generalsHeroPopu_junShiDown");

        this.mLblTopTitle = UnityHelper.GetLabel(base.transform, "Top/Title/Label");
        this.mLblMemberTitle = UnityHelper.GetLabel(base.transform, "MemberTitle/Label");
        this.mLblMiddleTitle = UnityHelper.GetLabel(base.transform, "Top/Label");
        this.mLblTopTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");
        this.mLblMemberTitle.text = XmlModel.GetLanguage("family_tianxiaMemberNow");
        this.mLblMiddleTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");

        this.mGoHead = UnityHelper.GetObject(base.transform, "Top/HeadGroup");

        base.Start();
    }

    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        this.Close();
    }

    /// <summary>
    /// Sends the selected member's id with -1 and 2 to the model; if nothing is selected the id
    /// sent is 0.
    /// </summary>
    private void OnClickSave()
    {
        AudioManager.PlayButtonSound();
        ModelManager.GetModel<FamilyModel>().RequestTianxiaChangePos(this.nowSelectedId, -1, 2);
    }

    private void OnClickTopHead(string type, object data)
    {
        BattleTeamMemberListData value = data as BattleTeamMemberListData;

        // Lit mode from SetTopLight: the click asks for the clicked member to go to emptyPos, and
        // the selection and grid are left unchanged.
        if (this.isTopLight)
        {
            ModelManager.GetModel<FamilyModel>().RequestTianxiaChangePos(value.value.User_id, this.emptyPos, 3);
        }
        else
        {
            this.isAdd = true;

            // First pick: every row loses its light flag and only the matching row is marked
            // selected. With rows 11, 12 and 13, a click on 12 leaves only 12 selected.
            if (this.nowSelectedId == 0)
            {
                this.nowSelectedId = value.value.User_id;

                for (int i = 0; i < this.mListMember.DataProvider.Count; i++)
                {
                    BattleTeamMemberListData item = this.mListMember.DataProvider[i] as BattleTeamMemberListData;
                    item.isLight = false;
                    if (item.value.User_id == this.nowSelectedId)
                    {
                        item.isSelected = true;
                    }
                    else
                    {
                        item.isSelected = false;
                    }
                    this.mListMember.DataProvider.UpdateItem(item);
                }
            }
            else
            {
                // Clicking the member already selected does nothing, and the grid is not lit
                // again.
                if (value.value.User_id == this.nowSelectedId)
                {
                    return;
                }

                // Every row is refreshed, but only the previously selected one is cleared; the
                // clicked row is then marked and refreshed on its own.
                for (int i = 0; i < this.mListMember.DataProvider.Count; i++)
                {
                    BattleTeamMemberListData item = this.mListMember.DataProvider[i] as BattleTeamMemberListData;
                    if (item.value.User_id == this.nowSelectedId)
                    {
                        item.isSelected = false;
                    }
                    this.mListMember.DataProvider.UpdateItem(item);
                }
                value.isSelected = true;
                this.mListMember.DataProvider.UpdateItem(value);

                this.nowSelectedId = value.value.User_id;
            }

            this.mGrid.SetAllLight(this.nowSelectedId);
        }
    }

    /// <summary>
    /// When mData is null the list and grid keep their old contents, but the selection state below
    /// is still reset.
    /// </summary>
    protected override void CommitData()
    {
        if (this.mData != null)
        {
            mListMember.DataProvider.Clear();

            if (this.mData.List_register != null && this.mData.List_register.Length > 0)
            {
                for (int i = 0; i < this.mData.List_register.Length; i++)
                {
                    BattleTeamMemberListData item = new BattleTeamMemberListData();
                    item.isLight = false;
                    item.isSelected = false;
                    item.value = this.mData.List_register[i];
                    this.mListMember.DataProvider.Add(item);
                }

                // More than four registered members hides the head group: 5 hides it, while 4 or
                // an empty list shows it.
                if (this.mData.List_register.Length > 4)
                {
                    this.mGoHead.SetActive(false);
                }
                else
                {
                    this.mGoHead.SetActive(true);
                }
            }
            else
            {
                this.mGoHead.SetActive(true);
            }

            // The grid is only refreshed when the troupe array has entries, so an empty array
            // keeps the previous cells.
            if (this.mData.List_troupe != null && this.mData.List_troupe.Length > 0)
            {
                this.mGrid.UpdateCell(this.mData.List_troupe);
            }
        }

        this.nowSelectedId = 0;
        this.isAdd = false;
        this.emptyPos = 0;
        this.isTopLight = false;

        // Save starts disabled after each commit; only SetDeleteBtnState turns it on.
        this.mBtnSave.isEnabled = false;
    }

    /// <summary>
    /// Puts the list into lit mode: every row is lit and unselected, and pos is kept for the next
    /// click in OnClickTopHead. Lit mode lasts until CommitData runs again.
    /// </summary>
    public void SetTopLight(int pos)
    {
        for (int i = 0; i < this.mListMember.DataProvider.Count; i++)
        {
            BattleTeamMemberListData item = this.mListMember.DataProvider[i] as BattleTeamMemberListData;
            item.isLight = true;
            item.isSelected = false;

            this.mListMember.DataProvider.UpdateItem(item);
        }

        this.isTopLight = true;
        this.emptyPos = pos;
    }

    /// <summary>
    /// Marks the row with User_id id as selected and clears light on all rows; nowSelectedId and
    /// isTopLight are not changed, so the next click still follows the current mode.
    /// </summary>
    public void SetTopSelected(int id)
    {
        for (int i = 0; i < this.mListMember.DataProvider.Count; i++)
        {
            BattleTeamMemberListData item = this.mListMember.DataProvider[i] as BattleTeamMemberListData;
            item.isLight = false;
            if (item.value.User_id == id)
            {
                item.isSelected = true;
            }
            else
            {
                item.isSelected = false;
            }

            this.mListMember.DataProvider.UpdateItem(item);
        }
    }

    public void SetDeleteBtnState(bool state)
    {
        this.mBtnSave.isEnabled = state;
    }

    private void Open(Transform parent = null)
    {
        PopupManager.AddPopup(this.gameObject, true, false, parent);
    }

    /// <summary>
    /// mInstance is cleared so the next Show builds a new popup instead of reusing this one.
    /// </summary>
    private void Close()
    {
        FamilyTianxiaChangePopup.mInstance = null;
        PopupManager.RemovePopup(this.gameObject, true);
    }

    /// <summary>
    /// Creates and opens the popup only when none exists; otherwise the open one just receives val.
    /// CommitData reads mData, so it is set before InvalidNow.
    /// </summary>
    public static void Show(FamilyBattleTeamMemberValue val = null, TypeEventHandler handler = null, Transform parent = null)
    {
        if (FamilyTianxiaChangePopup.mInstance == null)
        {
            GameObject go = AssetManager.LoadAtModule("FamilyTianxiaChangePopup", "Family");
            GameObject obj = UnityEngine.Object.Instantiate<GameObject>(go);
            FamilyTianxiaChangePopup.mInstance = obj.GetComponent<FamilyTianxiaChangePopup>();
            FamilyTianxiaChangePopup.mInstance.Open(parent);
        }
        FamilyTianxiaChangePopup.mInstance.mData = val;
        FamilyTianxiaChangePopup.mInstance.InvalidNow();
    }

    public static void Hide()
    {
        if (FamilyTianxiaChangePopup.mInstance != null)
        {
            FamilyTianxiaChangePopup.mInstance.Close();
        }
    }

    protected void OnDestroy()
    {

    }
}
