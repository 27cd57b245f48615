/*
 * Lists families and sends a war request for the family that a list row reports. Start fetches the
 * FamilyModel, localizes the title and headers, wires the close button and sets OnSayWar as the
 * list's event handler. CommitData wraps each FamilyList entry, with its 1-based position, in a
 * TempleCanWarFamilyData row. A row event passes its family's Id to RequestMakeWarToFamily.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SLGLibrary
{
        internal class LFamilyTempleWarPopup : LSharpBehaviour
        {
            private FamilyTempleWarPopup mMain;
            private FamilyModel mModel;
            //变量
            private UIButton mBtnClose;
            private UILabel mLblTitle;

            private UILabel mLblName;
            private UILabel mLblNum;

            private UIListContent mList;

            protected override void InitLSharp(object data)
            {
                base.InitLSharp(data);

                mMain = mScript as FamilyTempleWarPopup;
            }

            protected override void Start()
            {
                // The model is fetched in Start, so OnSayWar depends on Start having already run.
                mModel = ModelManager.GetModel<FamilyModel>();
                mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
                EventDelegate.Add(mBtnClose.onClick, OnClickClose);
                mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
                mLblName = UnityHelper.GetLabel(this.transform, "ListTitle/Name");
                mLblNum = UnityHelper.GetLabel(this.transform, "ListTitle/Num");

                mLblTitle.text = XmlModel.GetLanguage("family_cityDeclareWar");
                mLblName.text = XmlModel.GetLanguage("family_tianxiaFamilyName");
                mLblNum.text = XmlModel.GetLanguage("family_templeRankTitleNum");

                mList = UnityHelper.GetObject(this.transform, "ListWar/List").GetComponent<UIListContent>();
                mList.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleWarItemRenderer", "Family");
                mList.DataProvider = new ListCollection();
                // Every event from a row reaches OnSayWar, and the type string is ignored.
                mList.eventHandler = OnSayWar;

                base.Start();
            }

            private void OnSayWar(string type, object data)
            {
                // The data is cast to TempleCanWarFamilyValue, not to the TempleCanWarFamilyData
                // row type that CommitData adds, so the row must pass its inner value.
                TempleCanWarFamilyValue value = data as TempleCanWarFamilyValue;
                mModel.RequestMakeWarToFamily(value.Id);
            }

            private void OnClickClose()
            {
                AudioManager.PlayCloseSound();
                Close();
            }

            protected void CommitData()
            {
                // A missing or empty FamilyList leaves the list as it was.
                if ((mMain.mData != null) && (mMain.mData.FamilyList != null) && (mMain.mData.FamilyList.Length > 0))
                {
                    mList.DataProvider.Clear();
                    for (int i = 0; i < mMain.mData.FamilyList.Length; i++)
                    {
                        TempleCanWarFamilyData data = new TempleCanWarFamilyData();
                        // The index is 1-based: FamilyList[2] becomes row 3.
                        data.index = i + 1;
                        data.value = mMain.mData.FamilyList[i];
                        mList.DataProvider.Add(data);
                    }
                    mList.InvalidAnimateNow(2);
                }
            }

            private void Open(Transform parent = null)
            {
                PopupManager.AddPopup(this.gameObject, true, true, parent);
            }

            private void Close()
            {
                // Close plays no sound. OnClickClose plays it before calling Close.
                FamilyTempleWarPopup.mInstance = null;
                PopupManager.RemovePopup(this.gameObject, true);
            }

            //override
            protected override void OnDestroy()
            { }
        }
}
