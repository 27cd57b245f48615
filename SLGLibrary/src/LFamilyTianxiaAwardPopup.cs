/*
 * Lists award recipients and sends an award request for the user that a list row reports. Start
 * fetches the FamilyModel, localizes the column headers and sets OnGiveAward as the list handler.
 * CommitData rebuilds the rows with 1-based ranks and sets the package-count and title text. The
 * request sent depends on mMain.isTianxia.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
        internal class LFamilyTianxiaAwardPopup : LSharpBehaviour
        {
            private FamilyTianxiaAwardPopup mMain;
            private FamilyModel mModel;
            //变量
            private UIButton mBtnClose;
            private UILabel mLblTitle;

            private UILabel mLblName;
            private UILabel mLblNum;
            private UILabel mLblPackage;

            private UIListContent mList;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);

                mMain = mScript as FamilyTianxiaAwardPopup;
            }

            protected override void Start()
            {
                // Fetched in Start, because OnGiveAward uses it.
                mModel = ModelManager.GetModel<FamilyModel>();
                mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
                EventDelegate.Add(mBtnClose.onClick, Close);
                mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
                mLblName = UnityHelper.GetLabel(this.transform, "ListTitle/Name");
                mLblNum = UnityHelper.GetLabel(this.transform, "ListTitle/Num");
                mLblPackage = UnityHelper.GetLabel(this.transform, "Lbl_packageNum");
                mLblName.text = XmlModel.GetLanguage("family_tianxiaNickName");
                mLblNum.text = XmlModel.GetLanguage("family_tianxiaKillNum");

                mList = UnityHelper.GetObject(this.transform, "ListAward/List").GetComponent<UIListContent>();
                mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTianxiaAwardItemRenderer", "Family");
                mList.DataProvider = new ListCollection();
                mList.eventHandler = OnGiveAward;

                base.Start();
            }

            private void OnGiveAward(string type, object data)
            {
                // isTianxia selects RequestGiveTianxiaAward, and otherwise RequestGiveCityWarAward
                // is used; both receive the row's userid. The data is cast to
                // BattleTeamAwardListValue, not to the BattleTeamAwardListData row type that
                // CommitData adds.
                if (mMain.isTianxia)
                {
                    mModel.RequestGiveTianxiaAward((data as BattleTeamAwardListValue).userid);
                }
                else
                {
                    mModel.RequestGiveCityWarAward((data as BattleTeamAwardListValue).userid);
                }

            }

            protected void CommitData()
            {
                if (mMain.mData != null)
                {
                    // The list is cleared even when listVO is empty, so a refresh with no entries
                    // leaves the list blank, while the labels below are still updated.
                    mList.DataProvider.Clear();
                    if (mMain.mData.listVO != null && mMain.mData.listVO.Length > 0)
                    {
                        for (int i = 0; i < mMain.mData.listVO.Length; i++)
                        {
                            BattleTeamAwardListData entry = new BattleTeamAwardListData();
                            entry.value = mMain.mData.listVO[i];
                            // Ranks are 1-based: listVO[0] becomes row 1.
                            entry.index = i + 1;
                            mList.DataProvider.Add(entry);
                        }
                        mList.InvalidAnimateNow(2);
                    }
                    // The localized prefix is joined directly to Award_num. The title is set here
                    // rather than in Start.
                    mLblPackage.text = XmlModel.GetLanguage("family_tianxiaPackageNum") + mMain.mData.Award_num.ToString();
                    mLblTitle.text = XmlModel.GetLanguage("family_tianxiaFamilyAwardTitle");

                }
            }

            private void Close()
            {
                AudioManager.PlayCloseSound();
                FamilyTianxiaAwardPopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
