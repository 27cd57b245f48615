/*
 * Shows a ranking list in a popup. Start wires the close button, fills the title and column
 * headers from localized text, and gives the list an empty ListCollection with the
 * FamilyTempleRankItemRenderer prefab. CommitData copies rows from mMain.mData.RankingList into
 * that collection, and Close clears the static instance and removes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
        internal class LFamilyTempleRankPopup : LSharpBehaviour
        {
            /// <summary>
            /// The hosting script, set in InitLSharp. CommitData reads its mData.
            /// </summary>
            private FamilyTempleRankPopup mMain;
            //变量
            private UIButton mBtnClose;
            private UILabel mLblTitle;

            private UILabel mLblRank;
            private UILabel mLblName;
            private UILabel mLblNum;

            private UIListContent mList;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);
                // Cast with as, so mMain becomes null if mScript is of another type.
                this.mMain = this.mScript as FamilyTempleRankPopup;
            }

            protected override void Start()
            {
                this.mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
                EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.Close));
                this.mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
                this.mLblRank = UnityHelper.GetLabel(this.transform, "ListTitle/Rank");
                this.mLblName = UnityHelper.GetLabel(this.transform, "ListTitle/Name");
                this.mLblNum = UnityHelper.GetLabel(this.transform, "ListTitle/Num");
                this.mLblTitle.text = XmlModel.GetLanguage("family_bossRankBang");
                this.mLblRank.text = XmlModel.GetLanguage("family_tianxiaRank");
                this.mLblName.text = XmlModel.GetLanguage("family_tianxiaNickName");
                this.mLblNum.text = XmlModel.GetLanguage("family_templeRankTitleNum");
                this.mList = UnityHelper.GetObject(this.transform, "ListRank/List").GetComponent<UIListContent>();
                this.mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleRankItemRenderer", "Family");
                // Created empty here so that CommitData can call Clear and Add on it.
                this.mList.DataProvider = new ListCollection();
                base.Start();
            }

            protected void CommitData()
            {
                // Null or empty data does nothing, so the rows already shown stay on screen.
                if ((this.mMain.mData != null) && (this.mMain.mData.RankingList != null) && (this.mMain.mData.RankingList.Length > 0))
                {
                    this.mList.DataProvider.Clear();
                    for (int i = 0; i < this.mMain.mData.RankingList.Length; i++)
                    {
                        // Entries whose Num is 0 are skipped. For example, Nums 5, 0, 3 give two
                        // rows.
                        if (this.mMain.mData.RankingList[i].Num != 0)
                        {
                            this.mList.DataProvider.Add(this.mMain.mData.RankingList[i]);
                        }
                    }
                    this.mList.InvalidAnimateNow(2);
                }
            }

            private void Close()
            {
                AudioManager.PlayCloseSound();
                // The static instance is cleared before the popup object is removed.
                FamilyTempleRankPopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
