/*
 * Plays back a family city battle report, either the granary war or the main-city war, one entry
 * at a time. CommitData fills both family headers and calls ChangeWar. ChangeWar rebuilds the
 * views through ClearList, CreateReport and CreateMember, then registers UpdateTweenTimer with the
 * UpdateManager. Each tick animates one duel and adds its report row. When the tween ends,
 * RushMember plays the loser's effect, whose callback PlayTweenFinish moves that member to the end
 * of its column as failed. OnClickStop skips the animation by simulating the whole sequence at
 * once on the same shared lists and counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SLGLibrary
{
    // 攻守双方数据
    partial class LFamilyCityReportPopup : LSharpBehaviour
    {
        #region model类
        /// <summary>
        /// Only used by Close, to ask the model for the city war view of its current city again.
        /// </summary>
        private FamilyModel mModel;
        #endregion

        #region 对象
        // 中间区域
        private GameObject mSprWin;
        private UILabel mLblTitle;
        private UILabel mLblWarName;
        private UILabel mLblStop;
        private UILabel mLblChange;
        private UIButton mBtnStop;
        private UIButton mBtnChange;
        private UIButton mBtnClose;
        private UIRenderLayoutBox mLayCenter;

        // 左边攻方
        private UILabel mLblLeftFamilyName;
        private UILabel mLblLeftTitle;
        private UILabel mLblLeftNum;
        private UISprite mSprLeftIcon1;
        private UISprite mSprLeftIcon2;
        private UISprite mSprLeftIcon3;
        private UIRenderLayoutBox mLayLeft;

        // 右边守方
        private UILabel mLblRightFamilyName;
        private UILabel mLblRightTitle;
        private UILabel mLblRightNum;
        private UISprite mSprRightIcon1;
        private UISprite mSprRightIcon2;
        private UISprite mSprRightIcon3;
        private UIRenderLayoutBox mLayRight;
        #endregion

        /// <summary>
        /// Selects which data lists every builder reads; CommitData sets it to 1 and OnClickChange
        /// flips it between 0 and 1.
        /// </summary>
        private int warStatus = 0; // 0是粮仓之战，1是主城之战
        #region 变量
        /// <summary>
        /// Count of ListReport including the appended closing entry, or 0 when the chosen war has
        /// no entries; UpdateTweenTimer stops once reportIndex reaches it.
        /// </summary>
        private int reportLength = 0; // 战报长度
        /// <summary>
        /// Advanced only by PlayTweenFinished and by the last-entry branch of UpdateTweenTimer, so
        /// it stays on the same entry while its duel tween is running.
        /// </summary>
        private int reportIndex = 0; // 战报序号
        private List<BattleCityReportInfoBaseValue> ListReport; // 战斗切片
        private int akMaxNum = 0;//攻方总数量
        private int dfMaxNum = 0;//守方总数量
        /// <summary>
        /// Shown as current/max in the side labels; CreateReport resets both to their maxima and
        /// AddReport decrements the losing side by one per entry.
        /// </summary>
        private int akNum = 0;//攻方当前数量
        private int dfNum = 0;//守方当前数量
        /// <summary>
        /// Report row renderers in creation order, kept so ClearList can destroy them.
        /// </summary>
        private List<UIFamilyCityReportItemRenderer> ListRenderReport;   //战报序列
        /// <summary>
        /// Member renderers whose index 0 is the next fighter that RushMember and PlayTweenFinish
        /// act on; losers are rotated to the end.
        /// </summary>
        private List<UIFamilyCityReportMemberItemRenderer> ListRenderLeft; // 左边列表
        private List<UIFamilyCityReportMemberItemRenderer> ListRenderRight; // 右边列表
        /// <summary>
        /// Duel objects that tween from their resting positions toward a shared point; ClearList
        /// and PlayTweenFinished hide them and put them back.
        /// </summary>
        private GameObject goAnimateLeft = null; // 左边的
        private GameObject goAnimateRight = null; // 右边的
        private UILabel mLblNameAnimateLeft = null; // 动画时候显示的左边玩家名字
        private UILabel mLblNameAnimateRight = null; // 动画时候显示的右边玩家名字
        /// <summary>
        /// Left tween from the last animated entry, kept so ClearList can detach PlayTweenFinished
        /// from it before rebuilding.
        /// </summary>
        private TweenPosition tweenPositionLeft = null; // tween
        #endregion

        /// <summary>
        /// Looks up every widget and creates the working lists; this must happen before ChangeWar,
        /// ClearList or AddReport, which use these references and lists directly.
        /// </summary>
        protected override void Start()
        {
            this.mModel = ModelManager.GetModel<FamilyModel>();
            // 中间
            CreateCenter();
            // 左边攻方
            CreateLeft();
            // 右边守方
            CreateRight();

            ListReport = new List<BattleCityReportInfoBaseValue>();
            ListRenderReport = new List<UIFamilyCityReportItemRenderer>();
            ListRenderLeft = new List<UIFamilyCityReportMemberItemRenderer>();
            ListRenderRight = new List<UIFamilyCityReportMemberItemRenderer>();
            goAnimateLeft = UnityHelper.GetObject(this.transform, "Animate/Left");
            goAnimateRight = UnityHelper.GetObject(this.transform, "Animate/Right");
            mLblNameAnimateLeft = UnityHelper.GetLabel(this.transform, "Animate/Left/ItemRender/Name");
            mLblNameAnimateRight = UnityHelper.GetLabel(this.transform, "Animate/Right/ItemRender/Name");

            base.Start();
        }

        /// <summary>
        /// Binds the centre widgets, sets the fixed title and stop-button texts from the language
        /// table and hooks the three buttons; the change-button label is set per war by ChangeWar.
        /// </summary>
        private void CreateCenter()
        {
            mSprWin = UnityHelper.GetObject(this.transform, "Win");
            mLblTitle = UnityHelper.GetLabel(this.transform, "TitleLabel");
            mLblWarName = UnityHelper.GetLabel(this.transform, "Title/Label");
            mLblStop = UnityHelper.GetLabel(this.transform, "Btn_end/Label");
            mLblTitle.text = XmlModel.GetLanguage("family_tianxiaReport");
            mLblStop.text = XmlModel.GetLanguage("family_cityReportStopPlay");
            mLblChange = UnityHelper.GetLabel(this.transform, "Btn_change/Label");
            mBtnStop = UnityHelper.GetButton(this.transform, "Btn_end");
            mBtnChange = UnityHelper.GetButton(this.transform, "Btn_change");
            mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");
            // AddReport parents report rows under this layout and lays it out after each addition.
            mLayCenter = UnityHelper.GetObject(this.transform, "ListReport/List").GetComponent<UIRenderLayoutBox>();
            EventDelegate.Add(mBtnStop.onClick, OnClickStop);
            EventDelegate.Add(mBtnChange.onClick, OnClickChange);
            EventDelegate.Add(mBtnClose.onClick, OnClickClose);
        }

        /// <summary>
        /// Binds the attacker column; its family name and icons are filled by CommitData and its
        /// count label by CreateReport and AddReport.
        /// </summary>
        private void CreateLeft()
        {
            mLblLeftFamilyName = UnityHelper.GetLabel(this.transform, "Left/Name");
            mLblLeftNum = UnityHelper.GetLabel(this.transform, "Left/Num");
            mLblLeftTitle = UnityHelper.GetLabel(this.transform, "Left/Title");
            mLblLeftTitle.text = XmlModel.GetLanguage("family_cityReportLostMemberTitle");
            mSprLeftIcon1 = UnityHelper.GetSprite(this.transform, "Left/Icon/icon1");
            mSprLeftIcon2 = UnityHelper.GetSprite(this.transform, "Left/Icon/icon2");
            mSprLeftIcon3 = UnityHelper.GetSprite(this.transform, "Left/Icon/icon3");
            mLayLeft = UnityHelper.GetObject(this.transform, "Left/ListMember/List").GetComponent<UIRenderLayoutBox>();


        }

        /// <summary>
        /// Same steps as CreateLeft for the defender column, using the Right paths.
        /// </summary>
        private void CreateRight()
        {
            mLblRightFamilyName = UnityHelper.GetLabel(this.transform, "Right/Name");
            mLblRightNum = UnityHelper.GetLabel(this.transform, "Right/Num");
            mLblRightTitle = UnityHelper.GetLabel(this.transform, "Right/Title");
            mLblRightTitle.text = XmlModel.GetLanguage("family_cityReportLostMemberTitle");
            mSprRightIcon1 = UnityHelper.GetSprite(this.transform, "Right/Icon/icon1");
            mSprRightIcon2 = UnityHelper.GetSprite(this.transform, "Right/Icon/icon2");
            mSprRightIcon3 = UnityHelper.GetSprite(this.transform, "Right/Icon/icon3");
            mLayRight = UnityHelper.GetObject(this.transform, "Right/ListMember/List").GetComponent<UIRenderLayoutBox>();
        }

        /// <summary>
        /// Switches between the granary war (0) and the main-city war (1) and rebuilds everything;
        /// also reached from the change popup through ChangeAnotherWar.
        /// </summary>
        void OnClickChange()
        {
            AudioManager.PlayButtonSound();
            warStatus = warStatus == 0 ? 1 : 0;
            ChangeWar();
        }

        void OnClickClose()
        {
            AudioManager.PlayCloseSound();
            Close();
        }

        #region 切换粮仓之战/主城之战
        /// <summary>
        /// 切换第2战粮仓之战和第3战主城之战
        /// </summary>
        private void ChangeWar()
        {
            // Stops any running playback before the lists it reads are destroyed and rebuilt.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
            // 更新战斗名字
            mLblWarName.text = XmlModel.GetLanguage("family_cityReportWarName" + warStatus.ToString());
            // 更新粮仓数量
            if (warStatus == 0)
            {
                // A null member list counts as 0, e.g. 4 attackers and no defender list give
                // maxima of 4 and 0.
                akMaxNum = mMain.mData.AkFoodList == null ? 0 : mMain.mData.AkFoodList.Length;
                dfMaxNum = mMain.mData.DfFoodList == null ? 0 : mMain.mData.DfFoodList.Length;
                mLblChange.text = XmlModel.GetLanguage("family_cityReportGotoAnotherWar1");
            }
            else if (warStatus == 1)
            {
                akMaxNum = mMain.mData.AkMainList == null ? 0 : mMain.mData.AkMainList.Length;
                dfMaxNum = mMain.mData.DfMainList == null ? 0 : mMain.mData.DfMainList.Length;
                mLblChange.text = XmlModel.GetLanguage("family_cityReportGotoAnotherWar1");
            }
            // Order matters: ClearList empties lists and layouts, CreateReport resets counters and
            // fills ListReport, and CreateMember fills the columns UpdateTweenTimer reads from
            // index 0.
            ClearList();
            CreateReport();
            CreateMember();
            // Restarts playback; when CreateReport found no entries, reportLength is 0, so the
            // first tick removes this handler again.
            UpdateManager.GetInstance().AddTimerHandler(UpdateTweenTimer, 3.0f, -1);
        }

        /// <summary>
        /// Returns the popup to an empty state: destroys report rows and both member columns,
        /// empties the working lists, drops any pending tween callback and parks the duel objects
        /// hidden at their start positions.
        /// </summary>
        void ClearList()
        {
            // Report rows use deferred Destroy, while member children are destroyed immediately
            // below before each layout's child list is cleared.
            for (int i = 0; i < ListRenderReport.Count; i++)
                GameObject.Destroy(ListRenderReport[i].gameObject);
            var len = mLayLeft.children.Count;
            for (int i = 0; i < len; i++)
            {
                var trans = this.mLayLeft.GetChild(i);
                if (trans != null)
                {
                    GameObject.DestroyImmediate(trans.gameObject);
                }
            }
            this.mLayLeft.children.Clear();
            len = mLayRight.children.Count;
            for (int i = 0; i < len; i++)
            {
                var trans = this.mLayRight.GetChild(i);
                if (trans != null)
                {
                    GameObject.DestroyImmediate(trans.gameObject);
                }
            }
            this.mLayRight.children.Clear();

            ListReport.Clear();
            ListRenderLeft.Clear();
            ListRenderRight.Clear();
            ListRenderReport.Clear();
            // Without this, a tween finishing after the rebuild would run PlayTweenFinished
            // against the new ListReport and reportIndex.
            if (tweenPositionLeft != null)
                EventDelegate.Remove(tweenPositionLeft.onFinished, PlayTweenFinished);
            goAnimateLeft.SetActive(false);
            goAnimateRight.SetActive(false);
            goAnimateLeft.transform.localPosition = new Vector3(-370, 10);
            goAnimateRight.transform.localPosition = new Vector3(370, 10);

        }

        /// <summary>
        /// Resets reportIndex and both counters, then copies the chosen war's entries into
        /// ListReport and appends one closing entry; with no entries it opens the change popup
        /// instead and leaves reportLength at 0.
        /// </summary>
        void CreateReport()
        {
            this.reportIndex = 0;   //战报索引初始为0

            this.akNum = this.akMaxNum;
            this.dfNum = this.dfMaxNum;
            // E.g. 6 attackers start as "6/6".
            this.mLblLeftNum.text = this.akNum.ToString() + "/" + this.akMaxNum.ToString();
            this.mLblRightNum.text = this.dfNum.ToString() + "/" + this.dfMaxNum.ToString();
            //实例化战报列表
            if (warStatus == 0)
            {
                // TwoList holds the granary war entries; FirstList in the other branch holds the
                // main-city ones.
                if (mMain.mData.TwoList != null && mMain.mData.TwoList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.TwoList.Length; i++)
                    {
                        ListReport.Add(mMain.mData.TwoList[i]);
                    }
                    // 添加一个乞降计数牌
                    var tmpBaseValue = new BattleCityReportInfoBaseValue();
                    // WinSide 3 marks the granary closing entry and 4 the main-city one; AddReport
                    // and RushMember change no counter or member for either value.
                    tmpBaseValue.WinSide = 3;
                    // The closing entry carries the family name of the side that won the last real
                    // entry: WinSide 1 gives the attacker family, any other value the defender
                    // family.
                    if (mMain.mData.TwoList[mMain.mData.TwoList.Length - 1].WinSide == 1)
                    {
                        tmpBaseValue.AkNickname = mMain.mData.AkList.Family_name;
                    }
                    else
                    {
                        tmpBaseValue.AkNickname = mMain.mData.DfList.Family_name;
                    }
                    ListReport.Add(tmpBaseValue);
                    // Includes the closing entry, so 5 real entries give a reportLength of 6.
                    reportLength = ListReport.Count;
                }
                else
                {
                    // With no entries, a change popup is shown whose callback is ChangeAnotherWar,
                    // letting the player switch wars or leave.
                    var prefab = AssetManager.LoadAtModule("FamilyCityReportChangePopup", "Family");
					var go  = GameObject.Instantiate(prefab) as GameObject;
                    PopupManager.AddPopup(go, true);
                    var script = go.GetComponent<FamilyCityReportChangePopup>();
                    script.eventHandler = ChangeAnotherWar;
                    // Message choice: neither side has a member list, or only one side has
                    // members, in which case that family's name is formatted into the winner text;
                    // war type 0 goes along.
                    if (mMain.mData.AkFoodList == null && mMain.mData.DfFoodList == null)
                    {
                        script.SetData(XmlModel.GetLanguage("family_cityReportNoneInGranary"), 0);
                    }
                    else if (mMain.mData.AkFoodList != null && mMain.mData.AkFoodList.Length > 0 && mMain.mData.DfFoodList == null)
                    {
                        script.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport1"), mMain.mData.AkList.Family_name), 0);
                    }
                    else if (mMain.mData.DfFoodList != null && mMain.mData.DfFoodList.Length > 0 && mMain.mData.AkFoodList == null)
                    {
                        script.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport1"), mMain.mData.DfList.Family_name), 0);
                    }
                    // A length of 0 makes UpdateTweenTimer return at its first check.
                    reportLength = 0;
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
                }
            }
            else
            {
                // Same steps as the granary branch, on FirstList, AkMainList and DfMainList, with
                // war type 1 passed to the popup.
                if (mMain.mData.FirstList != null && mMain.mData.FirstList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.FirstList.Length; i++)
                    {
                        ListReport.Add(mMain.mData.FirstList[i]);
                    }
                    // 添加一个乞降计数牌
                    var tmpBaseValue = new BattleCityReportInfoBaseValue();
                    tmpBaseValue.WinSide = 4;
                    if (mMain.mData.FirstList[mMain.mData.FirstList.Length - 1].WinSide == 1)
                    {
                        tmpBaseValue.AkNickname = mMain.mData.AkList.Family_name;
                    }
                    else
                    {
                        tmpBaseValue.AkNickname = mMain.mData.DfList.Family_name;
                    }
                    ListReport.Add(tmpBaseValue);
                    reportLength = ListReport.Count;
                }
                else
                {
                    var prefab = AssetManager.LoadAtModule("FamilyCityReportChangePopup", "Family");
                    var go = GameObject.Instantiate(prefab) as GameObject;
                    PopupManager.AddPopup(go, true);
                    var script = go.GetComponent<FamilyCityReportChangePopup>();
                    script.eventHandler = ChangeAnotherWar;
                    if (mMain.mData.AkMainList == null && mMain.mData.DfMainList == null)
                    {
                        script.SetData(XmlModel.GetLanguage("family_cityReportNoneInMain"), 1);
                    }
                    else if (mMain.mData.AkMainList != null && mMain.mData.AkMainList.Length > 0 && mMain.mData.DfMainList == null)
                    {
                        script.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport2"), mMain.mData.AkList.Family_name), 1);
                    }
                    else if (mMain.mData.DfMainList != null && mMain.mData.DfMainList.Length > 0 && mMain.mData.AkMainList == null)
                    {
                        script.SetData(string.Format(XmlModel.GetLanguage("family_cityReportWinnerPopReport2"), mMain.mData.DfList.Family_name), 1);
                    }

                    reportLength = 0;
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
                }
            }
        }

        /// <summary>
        /// Creates one renderer per member of the chosen war, attackers left and defenders right,
        /// all marked not failed; the source array order becomes the fighting order because
        /// playback takes index 0.
        /// </summary>
        void CreateMember()
        {
            if (warStatus == 0)
            {
                //再实例化攻方玩家列表化攻方玩家列表
                if (mMain.mData.AkFoodList != null && mMain.mData.AkFoodList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.AkFoodList.Length; i++)
                    {
                        FamilyBattleCityReportMemberData tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.isFail = false;
                        tmpData.isAk = true;
                        tmpData.Value = mMain.mData.AkFoodList[i];
                        // ListRenderLeft was just cleared, so index i is the renderer added in
                        // this iteration.
                        ListRenderLeft.Add(AddMember(this.mLayLeft));
                        ListRenderLeft[i].Data = tmpData;
                        ListRenderLeft[i].Validate();
                        mLayLeft.Layout();
                    }
                }

                //最后实例化守方玩家列表化守方玩家列表
                if (mMain.mData.DfFoodList != null && mMain.mData.DfFoodList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.DfFoodList.Length; i++)
                    {
                        FamilyBattleCityReportMemberData tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.isFail = false;
                        tmpData.isAk = false;
                        tmpData.Value = mMain.mData.DfFoodList[i];
                        ListRenderRight.Add(AddMember(this.mLayRight));
                        ListRenderRight[i].Data = tmpData;
                        ListRenderRight[i].Validate();
                        mLayRight.Layout();
                    }
                }
            }
            else
            {
                //再实例化攻方玩家列表化攻方玩家列表
                if (mMain.mData.AkMainList != null && mMain.mData.AkMainList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.AkMainList.Length; i++)
                    {
                        FamilyBattleCityReportMemberData tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.isFail = false;
                        tmpData.isAk = true;
                        tmpData.Value = mMain.mData.AkMainList[i];
                        ListRenderLeft.Add(AddMember(this.mLayLeft));
                        ListRenderLeft[i].Data = tmpData;
                        ListRenderLeft[i].Validate();
                        mLayLeft.Layout();
                    }
                }

                //最后实例化守方玩家列表化守方玩家列表
                if (mMain.mData.DfMainList != null && mMain.mData.DfMainList.Length > 0)
                {
                    for (int i = 0; i < mMain.mData.DfMainList.Length; i++)
                    {
                        FamilyBattleCityReportMemberData tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.isFail = false;
                        tmpData.isAk = false;
                        tmpData.Value = mMain.mData.DfMainList[i];
                        ListRenderRight.Add(AddMember(this.mLayRight));
                        ListRenderRight[i].Data = tmpData;
                        ListRenderRight[i].Validate();
                        mLayRight.Layout();
                    }
                }
            }

        }

        #endregion



        #region 战报回播
        /// <summary>
        /// Jumps to the end of the current war: rebuilds the report, adds every entry at once and
        /// fills both columns in the order they would have after full playback.
        /// </summary>
        void OnClickStop()
        {
            AudioManager.PlayButtonSound();
            // No timer is registered again in this method, so the result stays static.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
            // 把活着改名字为fail的加到最后
            this.reportIndex = 0;
            // ClearList plus CreateReport give an empty view with full counters and a fresh
            // ListReport for the loop below to replay.
            ClearList();
            CreateReport();
            // Member data are built here rather than through CreateMember so their order can be
            // rearranged before any renderer exists.
            List<FamilyBattleCityReportMemberData> akList = new List<FamilyBattleCityReportMemberData>();
            List<FamilyBattleCityReportMemberData> dfList = new List<FamilyBattleCityReportMemberData>();
            if (warStatus == 0)
            {
                if (mMain.mData.AkFoodList != null && mMain.mData.AkFoodList.Length > 0)
                {
                    for (var i = 0; i < mMain.mData.AkFoodList.Length; i++)
                    {
                        var tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.Value = mMain.mData.AkFoodList[i];
                        tmpData.isAk = true;
                        tmpData.isFail = false;
                        akList.Add(tmpData);
                    }
                }
                if (mMain.mData.DfFoodList != null && mMain.mData.DfFoodList.Length > 0)
                {
                    for (var i = 0; i < mMain.mData.DfFoodList.Length; i++)
                    {
                        var tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.Value = mMain.mData.DfFoodList[i];
                        tmpData.isAk = false;
                        tmpData.isFail = false;
                        dfList.Add(tmpData);
                    }
                }
            }
            else
            {
                if (mMain.mData.AkMainList != null && mMain.mData.AkMainList.Length > 0)
                {
                    for (var i = 0; i < mMain.mData.AkMainList.Length; i++)
                    {
                        var tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.Value = mMain.mData.AkMainList[i];
                        tmpData.isAk = true;
                        tmpData.isFail = false;
                        akList.Add(tmpData);
                    }
                }
                if (mMain.mData.DfMainList != null && mMain.mData.DfMainList.Length > 0)
                {
                    for (var i = 0; i < mMain.mData.DfMainList.Length; i++)
                    {
                        var tmpData = new FamilyBattleCityReportMemberData();
                        tmpData.Value = mMain.mData.DfMainList[i];
                        tmpData.isAk = false;
                        tmpData.isFail = false;
                        dfList.Add(tmpData);
                    }
                }
            }

            

            // 1. 先创建战报
            if (this.ListReport != null && this.ListReport.Count > 0)
            {
                for (var i = 0; i < this.ListReport.Count; i++)
                {
                    // AddReport also decrements the loser counter, so the labels end at their
                    // final values.
                    AddReport(this.ListReport[i]);
                    // Simulates PlayTweenFinish: WinSide 1 moves the defender head to the end as
                    // failed, 2 does the same for the attacker head. E.g. defenders A,B,C with
                    // entries 1,1 end as C,A,B, with A and B failed.
                    if (this.ListReport[i].WinSide == 1)
                    {
                        var item = dfList[0];
                        item.isFail = true;
                        dfList.RemoveAt(0);
                        dfList.Add(item);
                    }
                    else if (this.ListReport[i].WinSide == 2)
                    {
                        var item = akList[0];
                        item.isFail = true;
                        akList.RemoveAt(0);
                        akList.Add(item);
                    }
                }
                // The win mark is placed only for the main-city war: left when the closing entry
                // names the attacker family, right when it names the defender family.
                if (this.ListReport[ListReport.Count - 1].AkNickname == mMain.mData.AkList.Family_name && warStatus == 1)
                {
                    mSprWin.SetActive(true);
                    mSprWin.transform.localPosition = new Vector3(-258f, 175f);
                }
                else if (this.ListReport[ListReport.Count - 1].AkNickname == mMain.mData.DfList.Family_name && warStatus == 1)
                {
                    mSprWin.SetActive(true);
                    mSprWin.transform.localPosition = new Vector3(270, 175f);
                }
            }
            //2. 再创建攻方
            if (akList != null && akList.Count > 0)
            {
                for (var i = 0; i < akList.Count; i++)
                {
                    // Renderers follow the simulated order; one Layout per column after both loops
                    // places them.
                    ListRenderLeft.Add(AddMember(this.mLayLeft));
                    ListRenderLeft[i].Data = akList[i];
                    ListRenderLeft[i].Validate();
                }
            }

            //3. 再创建守方
            if (dfList != null && dfList.Count > 0)
            {
                for (var i = 0; i < dfList.Count; i++)
                {
                    ListRenderRight.Add(AddMember(this.mLayRight));
                    ListRenderRight[i].Data = dfList[i];
                    ListRenderRight[i].Validate();
                }
            }
            this.mLayLeft.Layout();
            this.mLayRight.Layout();
        }

        /// <summary>
        /// Fills both family headers from mMain.mData and starts the main-city war through
        /// ChangeWar; does nothing when that data is null.
        /// </summary>
        protected void CommitData()
        {
            if (mMain.mData != null)
            {
                this.warStatus = 1; // 默认显示主城战斗
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
                this.mLblLeftFamilyName.text = mMain.mData.AkList.Family_name;
                // Family_huId is read as three comma-separated parts, each prefixed with its
                // position to form a sprite name, e.g. "5,7,9" gives "1_5", "2_7" and "3_9".
                var leftIcon = mMain.mData.AkList.Family_huId.Split(',');
                if (leftIcon.Length == 3)
                {
                    this.mSprLeftIcon1.spriteName = "1_" + leftIcon[0];
                    this.mSprLeftIcon2.spriteName = "2_" + leftIcon[1];
                    this.mSprLeftIcon3.spriteName = "3_" + leftIcon[2];
                }
                else
                {
                    // With any other part count the attacker icons are hidden, while the defender
                    // side below gets fixed sprite names instead.
                    this.mSprLeftIcon1.gameObject.SetActive(false);
                    this.mSprLeftIcon2.gameObject.SetActive(false);
                    this.mSprLeftIcon3.gameObject.SetActive(false);
                }
                this.mLblRightFamilyName.text = mMain.mData.DfList.Family_name;
                var rightIcon = mMain.mData.DfList.Family_huId.Split(',');
                if (rightIcon.Length == 3)
                {
                    this.mSprRightIcon1.spriteName = "1_" + rightIcon[0];
                    this.mSprRightIcon2.spriteName = "2_" + rightIcon[1];
                    this.mSprRightIcon3.spriteName = "3_" + rightIcon[2];
                }
                else
                {
                    this.mSprRightIcon1.spriteName = "1_13";
                    this.mSprRightIcon2.spriteName = "2_11";
                    this.mSprRightIcon3.spriteName = "3_20";
                }

                // 创建主城之战开始回播
                ChangeWar();
            }
        }

        /// <summary>
        /// Called by the timer registered in ChangeWar; animates one entry per call. For regular
        /// entries reportIndex is left for PlayTweenFinished to advance once the tween ends.
        /// </summary>
        void UpdateTweenTimer()
        {
            // Past the end, or with reportLength 0, the timer unregisters itself.
            if (reportIndex >= reportLength)
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
                return;
            }
            // Every entry except the closing one is animated: the duel objects show each side's
            // next fighter and tween for one second toward the same point.
            if (this.reportIndex < this.reportLength - 1)
            {
                goAnimateLeft.SetActive(true);
                goAnimateRight.SetActive(true);
                // Names come from the first child of each column layout, i.e. each side's current
                // head.
                mLblNameAnimateLeft.text = (this.mLayLeft.children[0].gameObject.GetComponent<UIFamilyCityReportMemberItemRenderer>().Data as FamilyBattleCityReportMemberData).Value.Nickname;
                mLblNameAnimateRight.text = (this.mLayRight.children[0].gameObject.GetComponent<UIFamilyCityReportMemberItemRenderer>().Data as FamilyBattleCityReportMemberData).Value.Nickname;
                // The report row and counter change appear as the duel starts; the member effect
                // waits for the tween to end.
                AddReport(this.ListReport[this.reportIndex]);
                tweenPositionLeft = TweenPosition.Begin(goAnimateLeft, 1, new Vector3(4, 53));
                TweenPosition.Begin(goAnimateRight, 1, new Vector3(4, 53));
                // Only the left tween carries the callback; the true argument adds it as a
                // one-shot delegate, so PlayTweenFinished runs once per duel.
                EventDelegate.Add(tweenPositionLeft.onFinished, PlayTweenFinished, true);
            }
            else if (this.reportIndex == this.reportLength - 1)
            {
                // For the main-city closing entry, the win mark goes to the side whose family name
                // the entry carries.
                if (ListReport[reportIndex].WinSide == 4)
                {
                    if (ListReport[this.reportIndex].AkNickname == mMain.mData.AkList.Family_name)
                    {
                        mSprWin.SetActive(true);
                        mSprWin.transform.localPosition = new Vector3(-258f, 175f);
                    }
                    else if (ListReport[this.reportIndex].AkNickname == mMain.mData.DfList.Family_name)
                    {
                        mSprWin.SetActive(true);
                        mSprWin.transform.localPosition = new Vector3(270, 175f);
                    }
                }
                // Playback ends here; the closing row is added without animation and reportIndex
                // moves past the end, so any later tick stops at the first check.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
                AddReport(this.ListReport[this.reportIndex]);
                RushMember(this.ListReport[this.reportIndex]);
                this.reportIndex++;
            }
        }

        /// <summary>
        /// Ends one duel: plays the loser's effect for the current entry, resets the duel objects
        /// and only then advances reportIndex, so RushMember still sees the entry just played.
        /// </summary>
        void PlayTweenFinished()
        {
            RushMember(this.ListReport[this.reportIndex]);
            goAnimateLeft.SetActive(false);
            goAnimateRight.SetActive(false);
            goAnimateLeft.transform.localPosition = new Vector3(-370, 10);
            goAnimateRight.transform.localPosition = new Vector3(370, 10);
            this.reportIndex++;

        }

        /// <summary>
        /// Callback from the change popup opened by CreateReport: "changeWar" switches wars like
        /// the change button, "backToCityWar" closes this popup; other types are ignored.
        /// </summary>
        void ChangeAnotherWar(string type, object data)
        {
            if (type == "changeWar")
            {
                OnClickChange();
            }
            else if (type == "backToCityWar")
            {
                Close();
            }
        }

        /// <summary>
        /// Instantiates one member renderer under the given layout with reset local position and
        /// scale and routes its events to PlayTweenFinish; the caller sets Data, validates and lays
        /// out.
        /// </summary>
        UIFamilyCityReportMemberItemRenderer AddMember(UILayoutBox lay)
        {
            var prefab = AssetManager.LoadAtModule("FamilyCityReportMemberItemRenderer", "Family");
			var go  = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = lay.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
            var scp = go.GetComponent<UIFamilyCityReportMemberItemRenderer>();
            scp.eventHandler = PlayTweenFinish;
            return scp;
        }

        /// <summary>
        /// 头像显示特效时需要的显示暗色和成员减少函数
        /// </summary>
        private void PlayTweenFinish(string Type, object Data)
        {
            // The loser's head is replaced: its data is marked failed, the head object destroyed
            // and a new renderer with that data appended, so the next fighter moves to index 0.
            var data = Data as FamilyBattleCityReportMemberData;
            if (data.isAk == true)
            {
                // Acts on ListRenderLeft[0] rather than the sender, relying on RushMember having
                // played the effect on that same head.
                var leftData = this.ListRenderLeft[0].Data as FamilyBattleCityReportMemberData;
                leftData.isFail = true;
                GameObject.DestroyImmediate(this.ListRenderLeft[0].gameObject);

                this.ListRenderLeft.RemoveAt(0);
                this.ListRenderLeft.Add(AddMember(this.mLayLeft));
                this.ListRenderLeft[ListRenderLeft.Count - 1].Data = leftData;
                this.ListRenderLeft[ListRenderLeft.Count - 1].Validate();
                // Both layouts are redone so the column closes the gap left by the removed head.
                this.mLayLeft.Layout();
                this.mLayRight.Layout();
            }
            else
            {
                var rightData = (this.ListRenderRight[0].Data as FamilyBattleCityReportMemberData);
                rightData.isFail = true;
                GameObject.DestroyImmediate(this.ListRenderRight[0].gameObject);
                this.ListRenderRight.RemoveAt(0);

                this.ListRenderRight.Add(AddMember(this.mLayRight));
                this.ListRenderRight[ListRenderRight.Count - 1].Data = rightData;
                this.ListRenderRight[ListRenderRight.Count - 1].Validate();
                this.mLayRight.Layout();
                this.mLayLeft.Layout();
            }

        }

        /// <summary>
        /// Appends one row to the centre list, wires its click to OnPlayBattle and updates
        /// counters; e.g. with 5 attackers and 3 defenders, a WinSide 1 entry leaves "5/5" and
        /// "2/3".
        /// </summary>
        void AddReport(BattleCityReportInfoBaseValue value)
        {
            var prefab = AssetManager.LoadAtModule("FamilyCityReportItemRenderer", "Family");
			var go  = GameObject.Instantiate(prefab) as GameObject;
			go.transform.parent = mLayCenter.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
            var scp = go.GetComponent<UIFamilyCityReportItemRenderer>();
            ListRenderReport.Add(scp);
            scp.eventHandler = OnPlayBattle;
            scp.Data = value;
            scp.Validate();
            this.mLayCenter.Layout();

            if (value.WinSide == 1)
            {
                dfNum--;
            }
            else if (value.WinSide == 2)
            {
                akNum--;
            }
            // Labels are rewritten on every call, including closing entries that change no
            // counter.
            mLblLeftNum.text = akNum.ToString() + "/" + akMaxNum.ToString();
            mLblRightNum.text = dfNum.ToString() + "/" + dfMaxNum.ToString();
        }

        /// <summary>
        /// Opens the full battle behind a clicked report row by its BattleKey.
        /// </summary>
        void OnPlayBattle(string type, object data)
        {
            var item = data as BattleCityReportInfoBaseValue;
            BattleController.ShowReport(item.BattleKey, true);
        }


        /// <summary>
        /// 伤亡队列更新
        /// </summary>
        /// <param name="value">战报序列</param>
        void RushMember(BattleCityReportInfoBaseValue value)
        {
            // WinSide 1 means the defender head lost and 2 the attacker head; the effect's
            // callback then runs PlayTweenFinish.
            if (value.WinSide == 1)
            {
                this.ListRenderRight[0].playTween();
            }
            else if (value.WinSide == 2)
            {
                this.ListRenderLeft[0].playTween();
            }
        }

        void Open(Transform parent = null)
        {
            PopupManager.AddPopup(gameObject, true, true, parent);
        }
        /// <summary>
        /// Requests the city war view for the model's current city, stops playback, clears the
        /// static instance on FamilyCityReportPopup and removes this popup.
        /// </summary>
        void Close()
        {
            this.mModel.RequestOpenCityWar(mModel.nowCityID);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTweenTimer);
            FamilyCityReportPopup.mInstance = null;
            PopupManager.RemovePopup(gameObject, true);
        }
        #endregion

        protected override void OnDestroy()
        {    
        }
    }
}
