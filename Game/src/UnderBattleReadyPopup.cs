/*
 * A single-instance popup for an underground palace run. It shows either the start view or one of
 * three end views (pause, failed, cleared), chosen from PalaceMapValue.is_broken. Show creates or
 * reuses the instance, stores the data and triggers CommitData. For every state except waiting,
 * CommitData asks the model to enter the palace, and the model's "Enter_palace" notice reaches
 * OpenViewCallBack, which fills in rewards and the lives and button layout. The buttons start the
 * battle popup, buy a revive (the reply "Relive_back" leads to entering again), or finish the run
 * (the reply "FinishThisBattle" opens a reward popup and then closes this one). The observers
 * added in Start are removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 准备界面（开始和重新开始）
/// </summary>
public class UnderBattleReadyPopup : Popup
{
    #region 数据
    /// <summary>
    /// 单件类示例
    /// </summary>
    protected static UnderBattleReadyPopup mInstance;

    /// <summary>
    /// 开始界面视图
    /// </summary>
    private GameObject mGoBegin;

    /// <summary>
    /// 结束界面视图
    /// </summary>
    private GameObject mGoEnd;

    /// <summary>
    /// 结束界面（失败）
    /// </summary>
    private GameObject mGoFailedWin;

    /// <summary>
    /// 结束界面（暂停）
    /// </summary>
    private GameObject mGoPauseWin;

    /// <summary>
    /// 结束界面（通关）
    /// </summary>
    private GameObject mGoPassWin;

    /// <summary>
    /// 结束界面中的（失败时候的等级公共部分）等级显示
    /// </summary>
    private UILabel mLblFailedNowFloor;

    /// <summary>
    /// 结束界面中的（暂停时候的等级公共部分）等级显示
    /// </summary>
    private UILabel mLblPauseNowFloor;

    /// <summary>
    /// 暂停界面，开始按钮
    /// </summary>
    private UIButton mBtnPauseStart;
    /// <summary>
    ///暂停界面，开始按钮，Label
    /// </summary>
    private UILabel mLblPauseStart;

    /// <summary>
    /// 暂停界面，结束按钮
    /// </summary>
    private UIButton mBtnPauseEnd;
    /// <summary>
    /// 暂停界面，结束按钮，Label
    /// </summary>
    private UILabel mLblPauseEnd;



    /// <summary>
    /// 暂停界面的问号按钮
    /// </summary>
    private UIButton mBtnPauseQuestion;
    /// <summary>
    /// 暂停界面的命数说明
    /// </summary>
    private UILabel mLblPauseTimes;

    /// <summary>
    /// 暂停界面的命数说明
    /// </summary>
    private UILabel mLblPauseTimesTitle;


    /// <summary>
    /// 暂停界面的命数说明Life
    /// </summary>
    private UISprite mSprPauseTimesLife;

    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mLblTitle;
    /// <summary>
    /// 领取结束界面的奖励
    /// </summary>
    private UIButton mBtnGetReward;

    /// <summary>
    /// 结束界面奖励显示物体
    /// </summary>
    private GameObject mGoRewardShow;
    /// <summary>
    /// 奖励显示label
    /// </summary>
    private UILabel[] mLblRewards;
    /// <summary>
    /// 状态提示
    /// </summary>
    private UILabel mLblAwardTips;

    /// <summary>
    /// 开始战斗
    /// </summary>
    private UIButton mBtnBeginStart;

    /// <summary>
    ///玩家当前的状态
    /// </summary>
    private int mStatus;

    /// <summary>
    ///此刻的npc属性
    /// </summary>
    private PalaceMapValue mData;

    /// <summary>
    /// 陵墓数据模型
    /// </summary>
    private UnderPalaceModel mModel;

    /// <summary>
    /// 当前npc的值
    /// </summary>
    private PalaceNpcValue mPalaceNpcValue;
    #endregion


    protected override void Start()
    {
        // These three observers must match the removals in OnDestroy, or the model keeps calling
        // into a destroyed popup.
        mModel = ModelManager.GetModel<UnderPalaceModel>();
        mModel.AddObserver("Enter_palace", OpenViewCallBack);
        mModel.AddObserver("FinishThisBattle", OnFinishThisBattleCallback);
        mModel.AddObserver("Relive_back", OnRelifeCallBack);
        

        mGoBegin = UnityHelper.GetObject(transform, "Begin");


        //结束
        mGoEnd = UnityHelper.GetObject(transform, "End");
        UnityHelper.GetButton(mGoEnd, "Background/Close").onClick.Add(new EventDelegate(OnClickClose));
        mLblTitle = UnityHelper.GetLabel(transform, "End/Background/Title/Label");
        mLblTitle.text = XmlModel.GetLanguage("under_name");
        //end 失败
        mGoFailedWin = UnityHelper.GetObject(mGoEnd, "FailedWin");
        UnityHelper.GetLabel(mGoFailedWin, "NowFloor/Label1").text = XmlModel.GetLanguage("under_dangqianguanqia");
        UnityHelper.GetLabel(mGoFailedWin, "NowFloor/Label3").text = XmlModel.GetLanguage("under_guan");
        mLblFailedNowFloor = UnityHelper.GetLabel(mGoFailedWin, "NowFloor/Label2");
        // The floor label reads "0" until SetBattleFailed writes a value.
        mLblFailedNowFloor.text = "0";


        //end 暂停
        mGoPauseWin = UnityHelper.GetObject(mGoEnd, "PauseWin");
        UnityHelper.GetLabel(mGoPauseWin, "NowFloor/Label1").text = XmlModel.GetLanguage("under_dangqianguanqia");
        UnityHelper.GetLabel(mGoPauseWin, "NowFloor/Label3").text = XmlModel.GetLanguage("under_guan");
        mLblPauseNowFloor = UnityHelper.GetLabel(mGoPauseWin, "NowFloor/Label2");
        mLblPauseNowFloor.text = "0";

        //end pause 命数说明
        mBtnPauseQuestion = UnityHelper.GetButton(mGoPauseWin, "Question");
        //end pause 开始按钮
        mBtnPauseStart = UnityHelper.GetButton(mGoPauseWin, "StartExplore");

        //end pause 命数说明
        mLblPauseTimes = UnityHelper.GetLabel(mGoPauseWin, "Times/Label");
        mSprPauseTimesLife = UnityHelper.GetSprite(mGoPauseWin, "Times/Life");
        mLblPauseTimesTitle = UnityHelper.GetLabel(mGoPauseWin, "Times/Title");
        mLblPauseTimes.text = XmlModel.GetLanguage("under_x3");
        mLblPauseTimesTitle.text = XmlModel.GetLanguage("under_shengyutiaozhancishu");
        // The title, life icon and count are laid out left to right from x = -(sum of widths)/2.
        // For example, widths of 200, 40 and 60 put the title at -150, the icon at 50 and the
        // count at 90. The widths are taken here, with the "under_x3" text, and the layout is not
        // redone when OpenViewCallBack changes the count text.
        mLblPauseTimesTitle.transform.localPosition = new Vector3(-(mLblPauseTimesTitle.width + mSprPauseTimesLife.width + mLblPauseTimes.width) / 2, mLblPauseTimesTitle.transform.localPosition.y);
        mSprPauseTimesLife.transform.localPosition = new Vector3(mLblPauseTimesTitle.transform.localPosition.x + mLblPauseTimesTitle.width, mSprPauseTimesLife.transform.localPosition.y);
        mLblPauseTimes.transform.localPosition = new Vector3(mLblPauseTimesTitle.transform.localPosition.x + mLblPauseTimesTitle.width + mSprPauseTimesLife.width, mLblPauseTimes.transform.localPosition.y);

        mBtnPauseStart.onClick.Add(new EventDelegate(OnClickStart));
        mBtnPauseQuestion.onClick.Add(new EventDelegate(OnClickQuestion));
        mLblPauseStart = mBtnPauseStart.GetLabel("Label");
        mLblPauseStart.text = XmlModel.GetLanguage("under_kaishitansuo");
        //end pause 结束按钮
        mBtnPauseEnd = UnityHelper.GetButton(mGoPauseWin, "EndExplore");
        mLblPauseEnd = mBtnPauseEnd.GetLabel("Label");
        mLblPauseEnd.text = XmlModel.GetLanguage("under_jieshutansuo");
        mBtnPauseEnd.onClick.Add(new EventDelegate(OnClickEnd));




        //end 通关
        mGoPassWin = UnityHelper.GetObject(mGoEnd, "PassWin");
        mBtnGetReward = UnityHelper.GetButton(mGoEnd, "GetReward");
        mBtnGetReward.GetLabel("Label").text = XmlModel.GetLanguage("under_lingqujiangli");
        mGoRewardShow = UnityHelper.GetObject(mGoEnd, "AwardShow");
        mLblAwardTips = UnityHelper.GetLabel(mGoEnd, "AwardTips");
        mLblAwardTips.text = XmlModel.GetLanguage("under_leijihuodejiangli");

        // SetRewardData writes indices 0 to 3, so AwardShow needs at least four labels in this
        // child order.
        mLblRewards = mGoRewardShow.GetComponentsInChildren<UILabel>();
        mBtnGetReward.onClick.Add(new EventDelegate(OnClickGetReward));
        CloudAlert.Hide(null,0.7f);

        base.Start();
    }


    /// <summary>
    /// 打开战斗界面回调
    /// </summary>
    private void OpenViewCallBack(object data)
    {
        mPalaceNpcValue = data as PalaceNpcValue;
        SetRewardData(mPalaceNpcValue);

        // Only the pause state (STATUS_PASS) and the cleared state (STATUS_BREAK) update the
        // remaining-lives count and the two pause buttons.
        if (mStatus == MausoleumRcord.STATUS_PASS || mStatus == MausoleumRcord.STATUS_BREAK)
        {
            mLblPauseTimes.text = " x" + mPalaceNpcValue.Reborn;
            // With no lives left, the start button is hidden. The end button then moves to x 0 and
            // changes its text to the collect-and-close entry.
            mBtnPauseStart.gameObject.SetActive(mPalaceNpcValue.Reborn > 0);
            if (mPalaceNpcValue.Reborn > 0)
            {
                // With lives left, the end button shifts left so it sits beside the start button.
                mBtnPauseEnd.transform.localPosition = new Vector3(-191f, -192f);
                mLblPauseEnd.text = XmlModel.GetLanguage("under_jieshutansuo");
            }else
            {
                mBtnPauseEnd.transform.localPosition = new Vector3(0, -192f);
                mLblPauseEnd.text = XmlModel.GetLanguage("under_lingqubinguanbi");
            }
            mLblPauseStart.text = mPalaceNpcValue.Reborn <= 0 ? XmlModel.GetLanguage("under_fuhuo") : XmlModel.GetLanguage("under_kaishitansuo");
        }
    }

    /// <summary>
    /// 结束本次战斗回调,打开接受界面
    /// </summary>
    private void OnFinishThisBattleCallback(object data)
    {
        // The reward list comes from the mPalaceNpcValue of the last "Enter_palace" reply. This
        // popup closes only from the reward popup's callback.
        RewardPopup.Show(this.mPalaceNpcValue.reward_record, XmlModel.GetLanguage("under_huodejiangli"), false, delegate
        {
            this.OnClickClose();
        }, false, true);
    }

    /// <summary>
    /// 请求复活回调
    /// </summary>
    private void OnRelifeCallBack(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("under_relifesuc"));
        // After a revive, the palace is entered again so that "Enter_palace" refreshes Reborn and
        // the buttons.
        mModel.RequestEnterPalace(mData.mausoleum_id);
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    protected override void CommitData()
    {
        // is_broken maps as follows: 0 to the waiting start view, 1 to STATUS_PASS (pause view), 2
        // to STATUS_BREAK (cleared view), and any other value to STATUS_FAIL.
        if (mData.is_broken == 1)
        {
             mStatus = MausoleumRcord.STATUS_PASS;
            SetBattlePause();
        }
        else if (mData.is_broken == 0)
        {
            mStatus = MausoleumRcord.STATUS_WAIT;
            SetBattleReady();
        }
        else if (mData.is_broken == 2)
        {
            mStatus = MausoleumRcord.STATUS_BREAK;
            SetBattlePass();
        }
        else
        {
            mStatus = MausoleumRcord.STATUS_FAIL;
            SetBattleFailed();
        }
        // End views need the NPC reply for rewards and lives. The waiting view opens the
        // description popup in SetBattleReady instead.
        if (mStatus != MausoleumRcord.STATUS_WAIT)
        {
            mModel.RequestEnterPalace(mData.mausoleum_id);
        }
    }

    private void OnClickGetReward()
    {
        AudioManager.PlayButtonSound();
        // Only choice 1 in the confirmation finishes the run.
        Alert.Show(XmlModel.GetLanguage("under_tuichutansuotishi"), XmlModel.GetLanguage("com_tips"), 2, null, delegate (int delait)
        {
            if (delait == 1)
            {
                mModel.FinishThisBattle(mData.mausoleum_id);
            }
        });
    }

    private void OnClickStart()
    {
        // The status test comes first, so mPalaceNpcValue is not read when mStatus is 0.
        if (this.mStatus == 0 || mPalaceNpcValue.Reborn > 0)
        {
            OnClickClose();
            UnderBattlePopup.Show(mData);
            // Once the battle is started, mStatus is set to STATUS_PASS.
            mStatus = MausoleumRcord.STATUS_PASS;
        }
        else
        {
            // The revive price comes from the row after the number of lives already bought. For
            // example, Buy_life 2 reads row 3.
            XmlMausolenumBuy xmlTemp = XmlModel.Get<XmlMausolenumBuy>(mPalaceNpcValue.Buy_life + 1);
            Alert.Show(string.Format(XmlModel.GetLanguage("under_reLife"), xmlTemp.resurrection_price), null, 3, null, delegate (int delait)
            {
                if (delait == 1)
                {
                    CheckResume(xmlTemp.resurrection_price);
                }
            });
        }
    }

    /// <summary>
    /// 结束探索
    /// </summary>
    private void OnClickEnd()
    {
        AudioManager.PlayButtonSound();
        // The warning text changes depending on whether lives remain.
        Alert.Show(mPalaceNpcValue.Reborn <= 0 ? XmlModel.GetLanguage("under_shifoujieshutansuo") : XmlModel.GetLanguage("under_haiyoushengming"), XmlModel.GetLanguage("com_tips"), 2, null, delegate (int delait)
        {
            if (delait == 1)
            {
                mModel.FinishThisBattle(mData.mausoleum_id);
            }
        });
    }

    private void OnClickQuestion()
    {
        AudioManager.PlayButtonSound();
        // DescType 1 opens the description popup without a handler. SetBattleReady uses 0 and
        // passes Handler.
        mModel.DescType = 1;
        UnderBattleDescPopup.Show(null, gameObject.transform);
    }

    /// <summary>
    ///回调函数
    /// </summary>
    private void Handler(string name, object data)
    {
        //本视图处理
        if (name == "OnBeginExplore")//记录开始
        {
            // Handler receives events from the description popup opened in SetBattleReady.
            OnClickStart();
        }
        else if (name == "OnCloseUnderPlace")
        {
            OnClickClose();
        }
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        PopupManager.RemovePopup(this.gameObject, true);
        // Clearing the instance makes the next Show build a new popup instead of reusing this
        // destroyed one.
        UnderBattleReadyPopup.mInstance = null;
        // This shows the city again, undoing the hide done in Show.
        ModuleManager.City.SetActive(true);


    }



    /// <summary>
    /// 检查复活
    /// </summary>
    private void CheckResume(int cost)
    {
        // If the user's gold is below the price, a prompt offers to open the Pay module and close
        // this popup.
        if (cost > GlobalModel.GetUser().gold)
        {
            Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate (int Detail)
            {
                if (Detail == 1)
                {
                    ModuleManager.Hide();
                    ModuleManager.Show("Pay");
                    OnClickClose();
                }
            });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
        else
        {
            // With enough gold, a revive is requested. The reply arrives in OnRelifeCallBack.
            mModel.RequstReLive(mData.mausoleum_id);
        }
    }




    /// <summary>
    /// 显示
    /// </summary>
    public static new void Show(object data = null, Transform parent = null)
    {
        // An existing instance is reused. Only the first call loads the prefab and adds it to
        // PopupManager.
        if (mInstance == null)
        {
            var prefab = AssetManager.LoadAtModule("UnderBattleReadyPopup", "UnderPalace");
            GameObject obj = MonoBehaviour.Instantiate(prefab) as GameObject;
            PopupManager.AddPopup(obj, parent: parent);
            mInstance = obj.GetComponent<UnderBattleReadyPopup>();
        }
        // The data is replaced on every call, and InvalidNow leads to CommitData.
        mInstance.mData = data as PalaceMapValue;
        mInstance.InvalidNow();
        ModuleManager.City.SetActive(false);
    }

    /// <summary>
    /// 显示和隐藏界面内部物体
    /// </summary>
    private void SetVisiable(int status = 0)
    {
        mGoBegin.SetActive(status == MausoleumRcord.STATUS_WAIT);//初始界面
        // The end container shows for any status above STATUS_WAIT, so this relies on every end
        // status having a larger value.
        mGoEnd.SetActive(status > MausoleumRcord.STATUS_WAIT);//结束界面
        mGoFailedWin.SetActive(status == MausoleumRcord.STATUS_FAIL);//结束界面，失败
        mGoPassWin.SetActive(status == MausoleumRcord.STATUS_BREAK);//结束界面，通关
        mGoPauseWin.SetActive(status == MausoleumRcord.STATUS_PASS);//结束界面，暂停
        // The collect-reward button shows only in the failed and cleared states.
        mBtnGetReward.gameObject.SetActive(status == MausoleumRcord.STATUS_FAIL || status == MausoleumRcord.STATUS_BREAK);
    }

    /// <summary>
    /// 准备开始战斗
    /// </summary>
    private void SetBattleReady()
    {
        SetVisiable(mStatus);
        mModel.DescType = 0;
        UnderBattleDescPopup.Show(Handler, gameObject.transform);
    }

    /// <summary>
    /// 战斗失败
    /// </summary>
    private void SetBattleFailed()
    {
        SetVisiable(mStatus);
        // mPalaceNpcValue may still hold an earlier reply or be null. In the null case
        // SetRewardData leaves every reward at "0".
        SetRewardData(mPalaceNpcValue);
        // For example, npc_id 16000023 shows "23".
        mLblFailedNowFloor.text = (mData.npc_id - 16000000).ToString();
    }

    /// <summary>
    /// 战斗通过
    /// </summary>
    private void SetBattlePass()
    {
        SetVisiable(mStatus);
    }

    /// <summary>
    /// 战斗暂停
    /// </summary>
    private void SetBattlePause()
    {
        SetVisiable(mStatus);
        // For example, lay_id 16010003 and npc_id 16000027 give (2 * 10) + 7 = 27. An npc_id below
        // 16000000 adds 0.
        var idx = (mData.lay_id - 16010001) * 10 + (mData.npc_id - 16000000 >= 0 ? (mData.npc_id - 16000000) % 10 : 0);
        mLblPauseNowFloor.text = idx.ToString();
    }
    #region 服务器数据接收

    /// <summary>
    /// 设置物品数据
    /// </summary>
    private void SetRewardData(PalaceNpcValue mValueData)
    {
        // The labels are reset first, so reward types missing from the record show 0.
        ClearAwardData();
        if (mValueData != null&&mValueData.reward_record!=null)
        {
            for (int i = 0; i < mValueData.reward_record.Length; i++)
            {
                // bid values 2, 13, 14 and 15 fill labels 0 to 3, and other bids are skipped. If a
                // bid appears twice, its last entry wins.
                switch (mValueData.reward_record[i].bid)
                {
                    case 2:
                        mLblRewards[0].text = mValueData.reward_record[i].num.ToString();
                        break;
                    case 13:
                        mLblRewards[1].text = mValueData.reward_record[i].num.ToString();
                        break;
                    case 14:
                        mLblRewards[2].text = mValueData.reward_record[i].num.ToString();
                        break;
                    case 15:
                        mLblRewards[3].text = mValueData.reward_record[i].num.ToString();
                        break;

                    default :
                        continue;
                }
            }
        }
    }

    /// <summary>
    /// 清空奖励显示
    /// </summary>
    private void ClearAwardData()
    {
        for (int i = 0; i < mLblRewards.Length; i++)
        {
            mLblRewards[i].text = "0";
        }
    }
    #endregion


    protected void OnDestroy()
    {
        // mModel is null if Start never ran, and then there is nothing to remove.
        if (mModel != null)
        {
            mModel.RemoveObserver("Enter_palace", OpenViewCallBack);
            mModel.RemoveObserver("FinishThisBattle", OnFinishThisBattleCallback);
            mModel.RemoveObserver("Relive_back", OnRelifeCallBack);
        }
    }
}
