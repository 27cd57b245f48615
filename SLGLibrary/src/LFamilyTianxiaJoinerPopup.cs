/*
 * Shows the joined-guild popup with localized column headers for name, level and member count.
 * InitLSharp takes the wrapped FamilyTianxiaJoinerPopup script, Start looks up the close button,
 * labels and list by child path and fills in their texts, and CommitData wraps each server entry
 * in a BattleTeamJoinListData row. Close plays the close sound and hands the popup back to
 * PopupManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
        /// <summary>
        /// Lists the guilds that have joined, numbered from 1 in server order.
        /// </summary>
        internal class LFamilyTianxiaJoinerPopup : LSharpBehaviour
        {
            private FamilyTianxiaJoinerPopup mMain;
            //变量
            private UIButton mBtnClose;
            private UILabel mLblClose;
            private UILabel mLblTitle;

            private UILabel mLblName;
            private UILabel mLblLevel;
            private UILabel mLblNum;

            private UIListContent mList;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);

                // CommitData reads mMain.mData, so this must run before any commit; if the script
                // is not a FamilyTianxiaJoinerPopup, the as-cast leaves mMain null and CommitData
                // throws.
                mMain = mScript as FamilyTianxiaJoinerPopup;
            }

            protected override void Start()
            {
                mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
                EventDelegate.Add(mBtnClose.onClick, Close);
                mLblClose = UnityHelper.GetLabel(this.transform, "Btn_close/Label");
                mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
                mLblName = UnityHelper.GetLabel(this.transform, "ListTitle/Name");
                mLblLevel = UnityHelper.GetLabel(this.transform, "ListTitle/Level");
                mLblNum = UnityHelper.GetLabel(this.transform, "ListTitle/Num");
                mLblClose.text = XmlModel.GetLanguage("family_close");
                mLblTitle.text = XmlModel.GetLanguage("family_tianxiaFamilyHaveJoin");
                mLblName.text = XmlModel.GetLanguage("family_tianxiaFamilyName");
                mLblLevel.text = XmlModel.GetLanguage("family_techName1");
                mLblNum.text = XmlModel.GetLanguage("family_tianxiaFamilyMemberNum");

                mList = UnityHelper.GetObject(this.transform, "ListJoiner/List").GetComponent<UIListContent>();
                mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaJoinerItemRenderer", "Family");
                // CommitData adds straight into this collection without creating one, so the empty
                // collection must exist before base.Start runs and any data is committed.
                mList.DataProvider = new ListCollection();
                
                base.Start();
            }

            protected void CommitData()
            {
                // There is no Clear before adding, so each commit with data appends to the rows
                // already shown.
                if ((mMain.mData != null) && (mMain.mData.listVO != null) && (mMain.mData.listVO.Length > 0))
                {
                    for (int i = 0; i < mMain.mData.listVO.Length; i++)
                    {
                        BattleTeamJoinListData data = new BattleTeamJoinListData();
                        data.value = mMain.mData.listVO[i];
                        // The index is one-based: the entry at i = 2 is shown with index 3.
                        data.index = i + 1;
                        mList.DataProvider.Add(data);
                    }
                    mList.InvalidAnimateNow(2);
                }
            }

            private void Close()
            {
                AudioManager.PlayCloseSound();
                // The instance is cleared so the next open builds a new popup.
                FamilyTianxiaJoinerPopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
