/*
 * Runs a two-sided sign-up popup for a family city battle, where each side has a numbered member
 * list and join and leave buttons. Start finds the labels, buttons and lists under fixed child
 * paths. CommitData then refills both lists from mMain.mData and shows each side's join or leave
 * button depending on whether the current user is in that side's list. It also registers
 * UpdateEndTimer, which counts down mData.DownTime and closes the popup at zero. Button clicks
 * only send requests through FamilyModel and do not change the lists here.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SLGLibrary
{
    internal class LFamilyCityRedyPopup : LSharpBehaviour
    {
        /// <summary>
        /// Script object handed in through InitLSharp; CommitData and UpdateEndTimer read and
        /// change its mData.
        /// </summary>
        FamilyCityRedyPopup mMain;
        private FamilyModel mModel;
        private UILabel mLblTitle;
        private UILabel mLblTime;
        private UIButton mBtnClose;

        private UILabel mLblLeftTitle;
        private UILabel mLblLeftJoin;
        private UIButton mBtnLeftJoin;
        private UILabel mLblLeftOut;
        private UIButton mBtnLeftOut;
        private UIListContent mListLeft;
        private UILabel mLblRightTitle;

        private UILabel mLblRightJoin;
        private UIButton mBtnRightJoin;
        private UILabel mLblRightOut;
        private UIButton mBtnRightOut;
        private UIListContent mListRight;

        /// <summary>
        /// Recomputed on each CommitData: true when the current user's id appears in
        /// FirstBattleList (left) or TwoBattleList (right).
        /// </summary>
        private bool isJoinLeft;
        private bool isJoinRight;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            // CommitData and UpdateEndTimer reach the popup data only through mMain, so this cast
            // must succeed before either runs.
            mMain = mScript as FamilyCityRedyPopup;
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<FamilyModel>();
            mLblTitle = UnityHelper.GetLabel(transform, "Title");
            mLblTitle.text = XmlModel.GetLanguage("family_cityRedyTitle");
            mLblTime = UnityHelper.GetLabel(transform, "Time");
            mBtnClose = UnityHelper.GetButton(transform, "Btn_close");
            EventDelegate.Add(mBtnClose.onClick, OnClickClose);

            // CommitData uses the buttons and list providers found here, so Start has to run
            // before CommitData.
            CreateLeft();
            CreateRight();

            base.Start();
        }

        void CreateLeft()
        {
            mLblLeftTitle = UnityHelper.GetLabel(transform, "Left/Title");
            mLblLeftJoin = UnityHelper.GetLabel(transform, "Left/Btn_join/Label");
            mLblLeftOut = UnityHelper.GetLabel(transform, "Left/Btn_out/Label");
            mLblLeftTitle.text = XmlModel.GetLanguage("family_cityRedyMainTitle");
            mLblLeftJoin.text = XmlModel.GetLanguage("family_cityRedyJoinBattle");
            mLblLeftOut.text = XmlModel.GetLanguage("family_cityRedyOutBattle");

            mBtnLeftJoin = UnityHelper.GetButton(transform, "Left/Btn_join");
            mBtnLeftOut = UnityHelper.GetButton(transform, "Left/Btn_out");
            EventDelegate.Add(mBtnLeftJoin.onClick, OnClickLeftJoin);
            EventDelegate.Add(mBtnLeftOut.onClick, OnClickLeftOut);

            // The provider starts empty; CommitData clears it and adds one entry per applicant.
            mListLeft = UnityHelper.GetObject(transform, "Left/ListMember/List").GetComponent<UIListContent>();
            mListLeft.ItemRenderer = AssetManager.LoadAtModule("familyCityRedyItemRenderer", "Family");
            mListLeft.DataProvider = new ListCollection();
        }

        void CreateRight()
        {
            mLblRightTitle = UnityHelper.GetLabel(transform, "Right/Title");
            mLblRightJoin = UnityHelper.GetLabel(transform, "Right/Btn_join/Label");
            mLblRightOut = UnityHelper.GetLabel(transform, "Right/Btn_out/Label");
            mLblRightTitle.text = XmlModel.GetLanguage("family_cityRedyGranaryTitle");
            mLblRightJoin.text = XmlModel.GetLanguage("family_cityRedyJoinBattle");
            mLblRightOut.text = XmlModel.GetLanguage("family_cityRedyOutBattle");

            mBtnRightJoin = UnityHelper.GetButton(transform, "Right/Btn_join");
            mBtnRightOut = UnityHelper.GetButton(transform, "Right/Btn_out");
            EventDelegate.Add(mBtnRightJoin.onClick, OnClickRightJoin);
            EventDelegate.Add(mBtnRightOut.onClick, OnClickRightOut);

            // Built the same way as the left side; the two sides differ only in the title key and
            // in the side number sent when joining.
            mListRight = UnityHelper.GetObject(transform, "Right/ListMember/List").GetComponent<UIListContent>();
            mListRight.ItemRenderer = AssetManager.LoadAtModule("familyCityRedyItemRenderer", "Family");
            mListRight.DataProvider = new ListCollection();
        }

        void OnClickClose()
        {
            AudioManager.PlayCloseSound();
            // Closing still sends RequestOpenCityWar for the current city before the popup is
            // removed.
            mModel.RequestOpenCityWar(mModel.nowCityID);
            Close();
        }

        void OnClickLeftJoin()
        {
            AudioManager.PlayButtonSound();
            // Side 1 is the left list; the right button sends 2.
            mModel.RequestJoinCityWar(mModel.nowCityID, 1);
        }

        void OnClickLeftOut()
        {
            AudioManager.PlayButtonSound();
            // Leaving sends only the city id, so both leave buttons make the same request.
            mModel.RequestCancelJoinCityWar(mModel.nowCityID);
        }

        void OnClickRightJoin()
        {
            AudioManager.PlayButtonSound();
            mModel.RequestJoinCityWar(mModel.nowCityID, 2);
        }

        void OnClickRightOut()
        {
            AudioManager.PlayButtonSound();
            mModel.RequestCancelJoinCityWar(mModel.nowCityID);
        }

        protected void CommitData()
        {
            if (mMain.mData != null)
            {
                // Removing the handler first stops repeated CommitData calls from registering
                // UpdateEndTimer more than once, because it is added again at the end.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                isJoinLeft = false;
                isJoinRight = false;
                // Flags and lists are reset so the buttons and rows reflect only the current data.
                mListLeft.DataProvider.Clear();
                mListRight.DataProvider.Clear();
                if (mMain.mData.FirstBattleList != null && mMain.mData.FirstBattleList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.FirstBattleList.Length; i++)
                    {
                        if (mMain.mData.FirstBattleList[i].Userid == GlobalModel.GetUser().id)
                        {
                            isJoinLeft = true;
                        }
                        BattleCityApplyInfoBaseData temp = new BattleCityApplyInfoBaseData();
                        // Rows are numbered from 1, so element 0 shows as 1 and element 4 shows as
                        // 5.
                        temp.index = i + 1;
                        temp.value = mMain.mData.FirstBattleList[i];
                        mListLeft.DataProvider.Add(temp);
                    }
                }

                if (mMain.mData.TwoBattleList != null && mMain.mData.TwoBattleList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.TwoBattleList.Length; i++)
                    {
                        if (mMain.mData.TwoBattleList[i].Userid == GlobalModel.GetUser().id)
                        {
                            isJoinRight = true;
                        }
                        BattleCityApplyInfoBaseData temp = new BattleCityApplyInfoBaseData();
                        temp.index = i + 1;
                        temp.value = mMain.mData.TwoBattleList[i];
                        mListRight.DataProvider.Add(temp);
                    }
                }

                if (isJoinLeft)
                {
                    mBtnLeftJoin.gameObject.SetActive(false);
                    mBtnLeftOut.gameObject.SetActive(true);
                }
                else
                {
                    mBtnLeftJoin.gameObject.SetActive(true);
                    mBtnLeftOut.gameObject.SetActive(false);
                }

                if (isJoinRight)
                {
                    mBtnRightJoin.gameObject.SetActive(false);
                    mBtnRightOut.gameObject.SetActive(true);
                }
                else
                {
                    mBtnRightJoin.gameObject.SetActive(true);
                    mBtnRightOut.gameObject.SetActive(false);
                }

                // When the user has joined and there are more than five rows, the left list
                // springs down by count times 65 minus 260; with 8 rows the offset is 8*65-260 =
                // 260. isJoinLeft can only be true if the list was non-null, so reading Length
                // here is safe.
                if (isJoinLeft && mMain.mData.FirstBattleList.Length>5)
                {
                    SpringPanel.Begin(mListLeft.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, mMain.mData.FirstBattleList.Length * 65 - 260), 10f);
                }

                if (isJoinRight && mMain.mData.TwoBattleList.Length > 5)
                {
                    // Same scroll rule for the right list, guarded by isJoinRight in the same way.
                    SpringPanel.Begin(mListRight.transform.parent.GetComponent<UIScrollView>().panel.cachedGameObject, new Vector3(0, mMain.mData.TwoBattleList.Length * 65 - 260), 10f);
                }
                
                UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1, -1);
            }
        }

        void UpdateEndTimer()
        {
            // A DownTime of -1 means there is no countdown. The handler removes itself, blanks the
            // label and leaves the popup open.
            string st = mMain.mData.DownTime.ToString();
            if (st == "-1")
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                mLblTime.text = "";
                return;
            }
            // When the count reaches zero, the handler stops the timer, requests the battle report
            // for the current city and closes the popup.
            if (mMain.mData.DownTime == 0)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                mLblTime.text = "";
                mModel.RequestOpenCityWarReport(mModel.nowCityID);
                Close();
                return;
            }
            // The decrement is written back into mData, so the remaining time stays on the shared
            // data object. The new value is shown without an hours part.
            mMain.mData.DownTime--;
            mLblTime.text = TimeHelper.GetStringWithoutHour(mMain.mData.DownTime);
        }

        private void Close()
        {
            // The timer must be removed before the popup goes away, because UpdateEndTimer reads
            // mMain.mData and mLblTime. Clearing mInstance releases the static reference to this
            // popup.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            FamilyCityRedyPopup.mInstance = null;
            PopupManager.RemovePopup(gameObject, true);
        }

        protected override void OnDestroy()
        {

        }
    }
}
