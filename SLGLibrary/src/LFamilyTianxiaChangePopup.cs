/*
 * Manages where registered members sit between a top member list and a FamilyGridController. Start
 * binds the list (with OnClickTopHead as its handler), the grid, the close and save buttons and
 * the localized labels. CommitData rebuilds the list from List_register, passes List_troupe to the
 * grid and resets all selection state. The selected member is kept in mMain.nowSelectedId (0 means
 * none). isTopLight and emptyPos, set through SetTopLight, turn a top-head click into a
 * RequestTianxiaChangePos call with mode 3 instead of a selection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
        internal class LFamilyTianxiaChangePopup : LSharpBehaviour
        {
            private FamilyTianxiaChangePopup mMain;
            //变量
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
            /// Set by SetTopLight and cleared by CommitData. While it is true, a top-head click
            /// sends a position request instead of changing the selection.
            /// </summary>
            private bool isTopLight = false;

            /// <summary>
            /// Position sent with mode 3 while isTopLight is set. It is 0 after CommitData.
            /// </summary>
            private int emptyPos = 0;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);
                this.mMain = this.mScript as FamilyTianxiaChangePopup;
            }

            protected override void Start()
            {
                this.mListMember = UnityHelper.GetObject(this.transform, "Top/ListMember/List").GetComponent<UIListContent>();
                this.mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaHeadItemRenderer", "Family");
                this.mListMember.DataProvider = new ListCollection();
                this.mListMember.eventHandler = OnClickTopHead;

                mGrid = UnityHelper.GetObject(this.transform, "MemberGroup").GetComponent<FamilyGridController>();

                mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
                EventDelegate.Add(mBtnClose.onClick, OnClickClose);
                mBtnSave = UnityHelper.GetButton(this.transform, "Btn_OK");
                EventDelegate.Add(mBtnSave.onClick, OnClickSave);
                mLbLSave = UnityHelper.GetLabel(this.transform, "Btn_OK/Label");
                mLbLSave.text = XmlModel.GetLanguage("generalsHeroPopu_junShiDown");
                mLblTopTitle = UnityHelper.GetLabel(this.transform, "Top/Title/Label");
                mLblMemberTitle = UnityHelper.GetLabel(this.transform, "MemberTitle/Label");
                mLblMiddleTitle = UnityHelper.GetLabel(this.transform, "Top/Label");
                mLblTopTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");
                mLblMemberTitle.text = XmlModel.GetLanguage("family_tianxiaMemberNow");
                mLblMiddleTitle.text = XmlModel.GetLanguage("family_tianxiaMemberHaveJoin");
                mGoHead = UnityHelper.GetObject(this.transform, "Top/HeadGroup");
                base.Start();
            }

            private void OnClickClose()
            {
                AudioManager.PlayCloseSound();
                Close();
            }

            private void OnClickSave()
            {
                AudioManager.PlayButtonSound();
                FamilyModel mModel = ModelManager.GetModel<FamilyModel>();
                // Sends the selected id with position -1 and mode 2. The button starts disabled
                // after CommitData and is enabled only through SetDeleteBtnState.
                mModel.RequestTianxiaChangePos(mMain.nowSelectedId, -1, 2);
            }

            private void OnClickTopHead(string type, object data)
            {
                BattleTeamMemberListData head = data as BattleTeamMemberListData;
                if (isTopLight)
                {
                    FamilyModel mModel = ModelManager.GetModel<FamilyModel>();
                    // Uses the clicked member's User_id with the empty position recorded by
                    // SetTopLight.
                    mModel.RequestTianxiaChangePos(head.value.User_id, emptyPos, 3);
                }
                else
                {
                    // isAdd is set on every selection click, including a repeat click on the
                    // member already selected.
                    mMain.isAdd = true;
                    // With no current selection, the clicked member becomes selected and every row
                    // is unlit, which also clears any lighting left by SetTopLight.
                    if (mMain.nowSelectedId == 0)
                    {
                        mMain.nowSelectedId = head.value.User_id;
                        for (int index = 0; index < mListMember.DataProvider.Count; index++)
                        {
                            BattleTeamMemberListData value = mListMember.DataProvider[index] as BattleTeamMemberListData;
                            value.isLight = false;
                            if (value.value.User_id == mMain.nowSelectedId)
                            {
                                value.isSelected = true;
                            }
                            else
                            {
                                value.isSelected = false;
                            }
                            mListMember.DataProvider.UpdateItem(value);
                        }
                    }
                    else
                    {
                        // Clicking the selected member again returns early and skips SetAllLight.
                        if (head.value.User_id == mMain.nowSelectedId)
                        {
                            return;
                        }
                        else
                        {
                            // Switching clears isSelected on the previous member and then marks
                            // the clicked one. Every row is refreshed through UpdateItem.
                            for (int index = 0; index < mListMember.DataProvider.Count; index++)
                            {
                                BattleTeamMemberListData value = mListMember.DataProvider[index] as BattleTeamMemberListData;
                                if (value.value.User_id == mMain.nowSelectedId)
                                {
                                    value.isSelected = false;
                                }
                                mListMember.DataProvider.UpdateItem(value);
                            }
                            head.isSelected = true;
                            mListMember.DataProvider.UpdateItem(head);
                            mMain.nowSelectedId = head.value.User_id;
                        }
                    }
                    // The grid then updates its highlighting from the selected id.
                    mGrid.SetAllLight(mMain.nowSelectedId);
                }
            }

            protected void CommitData()
            {
                if (mMain.mData != null)
                {
                    mListMember.DataProvider.Clear();
                    if (mMain.mData.List_register != null && mMain.mData.List_register.Length > 0)
                    {
                        for (int i = 0; i < mMain.mData.List_register.Length; i++)
                        {
                            BattleTeamMemberListData value = new BattleTeamMemberListData();
                            value.isLight = false;
                            value.isSelected = false;
                            value.value = mMain.mData.List_register[i];
                            mListMember.DataProvider.Add(value);
                        }
                        // HeadGroup is shown only when there are at most 4 registered members. For
                        // example, 4 members show it, 5 hide it, and an empty list shows it.
                        if (mMain.mData.List_register.Length > 4)
                        {
                            mGoHead.SetActive(false);
                        }
                        else
                        {
                            mGoHead.SetActive(true);
                        }
                    }
                    else
                    {
                        mGoHead.SetActive(true);
                    }
                    // The grid is updated only when List_troupe is non-empty; otherwise it keeps
                    // its current cells.
                    if (mMain.mData.List_troupe != null && mMain.mData.List_troupe.Length > 0)
                    {
                        mGrid.UpdateCell(mMain.mData.List_troupe);
                    }
                }
                // These resets run even when mData is null: selection is cleared, light mode is
                // turned off and save is disabled.
                mMain.nowSelectedId = 0;
                mMain.isAdd = false;
                emptyPos = 0;
                isTopLight = false;
                mBtnSave.isEnabled = false;
            }

            /// <summary>
            /// data must be a boxed int (the empty position), or the cast throws. Every row is lit
            /// and deselected.
            /// </summary>
            public void SetTopLight(object data)
            {
                for (int index = 0; index < mListMember.DataProvider.Count; index++)
                {
                    BattleTeamMemberListData value = mListMember.DataProvider[index] as BattleTeamMemberListData;
                    value.isLight = true;
                    value.isSelected = false;
                    mListMember.DataProvider.UpdateItem(value);
                }
                isTopLight = true;
                emptyPos = (int)data;
            }

            public void SetTopSelected(object data)
            {
                // data must be a boxed int. The row with that User_id is selected and all others
                // are deselected and unlit. mMain.nowSelectedId is left unchanged.
                int id = (int)data;
                for (int index = 0; index < mListMember.DataProvider.Count; index++)
                {
                    BattleTeamMemberListData value = mListMember.DataProvider[index] as BattleTeamMemberListData;
                    value.isLight = false;
                    if (value.value.User_id == id)
                    {
                        value.isSelected = true;
                    }
                    else
                    {
                        value.isSelected = false;
                    }
                    mListMember.DataProvider.UpdateItem(value);
                }
            }

            public void SetDeleteBtnState(object data)
            {
                // data must be a boxed bool, or the cast throws. It enables or disables the save
                // button.
                bool state = (bool)data;
                mBtnSave.isEnabled = state;
            }


            private void Close()
            {
                // No sound is played here; OnClickClose plays it before calling Close.
                FamilyTianxiaChangePopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
