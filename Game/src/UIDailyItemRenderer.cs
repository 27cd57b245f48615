/*
 * Renders one entry of the daily list from an XmlBuild: its name and sprite, a lock with tip text
 * when the user's level is below open_point, and otherwise a count label and a highlight sign
 * whose content depends on the entry's key. For the arena, under-palace, world-boss and
 * treasure-map keys, CommitData subscribes to the matching model, fires its request, and lets the
 * observer callbacks fill in the count, floor info or countdown. OnDestroy removes the world-boss,
 * treasure-map, under-palace and global subscriptions and the world-boss timer. Clicks go out
 * through eventHandler as "Click" with the entry data, but under-palace clicks first pass the
 * checks in ClickEnter and possibly a confirm dialog in OnConfirm.
 */
using UnityEngine;
using System.Collections.Generic;

// 日常内容渲染器
public class UIDailyItemRenderer : UIItemRenderer
{
    GlobalModel mGloablModel;
    UIButton mBtnEnter;
    UISprite mImg;
    UILabel mLbName;
    UILabel mLbCount;
    UILabel mLbTips;
    GameObject mLock;
    GameObject mSign;
    /// <summary>
    /// Holds the floor, status and count labels of the under-palace entry. GetViewInfoCallBack
    /// activates it once palace data arrives.
    /// </summary>
    GameObject mGoUnderPalaceInfo;//地下皇陵相关信息
    UILabel mLblMaxFloor;//最高纪录
    UILabel mLblNowFloor;//当前记录
    UILabel mLblInBattle;//当前状态

    #region 竞技场
    ArenaModel mArenaModel;
    #endregion

    #region 世界Boss
    WorldBossModel mBossModel;
    #endregion

    #region 官邸
    TreasureMapModel mTreasureMapModel;
    #endregion
    UnderPalaceModel mUnderPalaceModel;
    int mTime;
    XmlBuild mXml;

    private UILabel mLblNum;                  // 剩余次数

    /// <summary>
    /// Largest cost_time in the XmlTreasuryCost table, shared by all renderers and filled by the
    /// first Start that finds it at 0. If the table gives no positive value it stays 0, and the
    /// scan repeats on each Start.
    /// </summary>
    static int MAX_COST_TIME;

    public UIDailyItemRenderer() { }
    protected override void Start()
    {
        mGloablModel = ModelManager.GetModel<GlobalModel>();
        // This subscription lasts for the renderer's lifetime and is removed in OnDestroy.
        mGloablModel.AddObserver("HasHongDian", SetHongDian);
        mBtnEnter = UnityHelper.GetButton(transform, "btnEnter");
        mImg = UnityHelper.GetSprite(transform, "Img");      
        mLbName = UnityHelper.GetLabel(transform, "lbName");
        mLbTips = UnityHelper.GetLabel(transform, "lbTips");
        mLbCount = UnityHelper.GetLabel(transform, "lbCount");
        EventDelegate.Add(mBtnEnter.onClick, OnClickButton);
        mLock = UnityHelper.GetObject(transform, "Lock");
        mSign = UnityHelper.GetObject(mBtnEnter, "Tip");
        // The sign starts hidden, and CommitData and the callbacks turn it on per key.
        mSign.SetActive(false);
        mGoUnderPalaceInfo = UnityHelper.GetObject(transform, "UnderPalaceInfo");
        mLblMaxFloor = UnityHelper.GetLabel(mGoUnderPalaceInfo, "MaxFloor");
        mLblNowFloor = UnityHelper.GetLabel(mGoUnderPalaceInfo, "NowFloor");
        mLblInBattle = UnityHelper.GetLabel(mGoUnderPalaceInfo, "InBattle");
        mLblNum = UnityHelper.GetLabel(mGoUnderPalaceInfo, "Count");
        if (MAX_COST_TIME == 0)
        {
            List<XmlTreasuryCost> cost = XmlModel.GetAll<XmlTreasuryCost>();
            foreach (XmlTreasuryCost item in cost)
            {
                if (item.cost_time > MAX_COST_TIME)
                {
                    MAX_COST_TIME = item.cost_time;
                }
            }
        }
        base.Start();
    }

    void SetHongDian(object data)
    {
        // An under-palace entry lights the sign on any notice, a treasure-map entry only when the
        // notice carries data, and other keys ignore it. This method never turns the sign off, and
        // it also handles the treasure-map model's OpenView notice under the same rule.
        if (mXml != null && mXml.key == "UnderPalace")
        {
            mSign.SetActive(true);
        }
        if (mXml != null && "TreasureMap" == mXml.key)
        {
            if (data != null)
            {
                mSign.SetActive(true);
            }
        }
    }

    protected void OnDestroy()
    {
        // The world-boss cleanup checks mXml, which CommitData sets whenever mData is non-null.
        if (mData != null && mXml.key == "WorldBoss")
        {
            if (mBossModel != null)
            {
                mBossModel.RemoveObserver("openWorldBoss", OnOpenBossView);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }

        if (mGloablModel != null)
        {
            mGloablModel.RemoveObserver("HasHongDian", SetHongDian);
        }

        // Each model field is set only when CommitData reached that key, so a null check tells
        // whether this renderer subscribed. The arena observer removes itself in OnOpenArena.
        if (mTreasureMapModel != null)
        {
            mTreasureMapModel.RemoveObserver("OpenView", SetHongDian);
        }

        if (mUnderPalaceModel != null)
        {
            mUnderPalaceModel.RemoveObserver("Get_palace_list_succee", GetViewInfoCallBack);
        }

    }


    void GetViewInfoCallBack(object data)
    {
        // Only entry 0 of AllPalaceMap is read. Both records are looked up first, and either may
        // be null, which the floor labels below handle.
        if(mUnderPalaceModel.AllPalaceMap != null)
        {
            XmlMausoleumStrong DBStrong = XmlModel.Get<XmlMausoleumStrong>(mUnderPalaceModel.AllPalaceMap[0].max_floor);
            XmlMausoleumStrong NowStrong = XmlModel.Get<XmlMausoleumStrong>(mUnderPalaceModel.AllPalaceMap[0].npc_id);

            mGoUnderPalaceInfo.SetActive(true);

            // is_broken selects the state. 1 shows auto or normal challenge text, 0 shows the
            // remaining attempts, and any other value shows the status text for that value.
            if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 1)                                                                         // 正常挑战中
            {
                if (mUnderPalaceModel.AllPalaceMap[0].is_auto == 1)                                                                       // 自动挑战中
                {
                    mLblInBattle.text = XmlModel.GetLanguage("daily_zhengzaitiaozhan_1");
                }
                else                                                                                                                      // 正常挑战中
                {
                    mLblInBattle.text = XmlModel.GetLanguage("daily_zhengzaitiaozhan_3");
                }
            }
            else if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 0)                                                                   // 不在挑战中
            {
                // Attempt text is chosen in priority order. Free attempts come first (the
                // under_free text followed by the count). Otherwise it shows the price from
                // XmlMausolenumBuy row buy_proc + 1, so buy_proc 1 reads row 2. That price text is
                // replaced when item 12030204 is held, or, without it, once buy_proc reaches 3.
                if(mUnderPalaceModel.AllPalaceMap[0].free_time > 0)
                {
                    mLblNum.text = XmlModel.GetLanguage("under_free") + mUnderPalaceModel.AllPalaceMap[0].free_time;
                }
                else
                {
                    if (mUnderPalaceModel.AllPalaceMap[0].buy_proc >= 0)
                    {
                        XmlMausolenumBuy buyProc = XmlModel.Get<XmlMausolenumBuy>(mUnderPalaceModel.AllPalaceMap[0].buy_proc + 1);

                        mLblNum.text = string.Format(XmlModel.GetLanguage("under_cost"), buyProc.buy_price);

                        if (mGloablModel.GetItemCount(12030204) > 0)
                        {
                            mLblNum.text = XmlModel.GetLanguage("under_tip_use_free_time");
                        }
                        else
                        {
                            if (mUnderPalaceModel.AllPalaceMap[0].buy_proc >= 3)
                            {
                                mLblNum.text = XmlModel.GetLanguage("under_overTime");
                            }
                        }
                    }
                }
                // The status key is built from is_broken, so state 0 uses the "_0" text and the
                // last branch uses whatever value is present, such as "_2".
                mLblInBattle.text = XmlModel.GetLanguage("daily_zhengzaitiaozhan_" + mUnderPalaceModel.AllPalaceMap[0].is_broken);
            }
            else                                                                                                                          // 通关
            {
                mLblInBattle.text = XmlModel.GetLanguage("daily_zhengzaitiaozhan_" + mUnderPalaceModel.AllPalaceMap[0].is_broken);
            }


            // The floor shown is the record id minus 16000000, so id 16000012 reads 12. A missing
            // record shows the no-record text instead.
            mLblMaxFloor.text = DBStrong != null ? XmlModel.GetLanguage("daily_zuigaojilu") + (DBStrong.id - 16000000) + XmlModel.GetLanguage("under_guan") : XmlModel.GetLanguage("daily_zuigaojilu") + XmlModel.GetLanguage("daily_wujilu");
            mLblNowFloor.text = NowStrong != null ? XmlModel.GetLanguage("daily_dangqianjilu") + (NowStrong.id - 16000000) + XmlModel.GetLanguage("under_guan") : XmlModel.GetLanguage("daily_dangqianjilu") + XmlModel.GetLanguage("daily_wujilu");


            // The sign is on while a challenge is under way, or when free attempts remain and
            // is_broken is 2. State 0 with free attempts turns it off.
            if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 1 || (mUnderPalaceModel.AllPalaceMap[0].free_time > 0 && mUnderPalaceModel.AllPalaceMap[0].is_broken == 2))
            {
                mSign.SetActive(true);
            }
            else
            {
                mSign.SetActive(false);
            }
        }
        
    }
    

    protected override void CommitData()
    {
        if (mData != null)
        {
            // mXml is set here, and every later handler reads it, so they all depend on a commit
            // having happened.
            mXml = mData as XmlBuild;
            mLbName.text = mXml.name;
            mImg.spriteName = mXml.key;

            // With isUnderHong set, SetHongDian(null) lights only an under-palace entry, because
            // the treasure-map case needs non-null data.
            if (mGloablModel.isUnderHong)
            {
                SetHongDian(null);
            }

            // The entry is locked when the user's level is below open_point. An open_point above
            // Config.MaxLevel shows the com_soon text instead of the required level.
            if (GlobalModel.GetUser().level < mXml.open_point)
            {
                mBtnEnter.gameObject.SetActive(false);
                mLbTips.gameObject.SetActive(true);
                mLbCount.gameObject.SetActive(false);
                mLock.SetActive(true);
                if (mXml.open_point > Config.MaxLevel)
                {
                    mLbTips.text = XmlModel.GetLanguage("com_soon");
                }
                else
                {
                    mLbTips.text = string.Format(XmlModel.GetLanguage("com_playeropen"), mXml.open_point);
                }
            }
            else
            {
                mBtnEnter.gameObject.SetActive(true);
                mLbTips.gameObject.SetActive(false);
                mLbCount.gameObject.SetActive(true);
                mLock.SetActive(false);

                int lastnum;                //剩余
                switch (mXml.key)
                {
                    case "Treasury":
                        // Remaining treasury uses are MAX_COST_TIME + 1 minus treasuryFree. With a
                        // maximum of 4 and 2 used, 3 remain and the sign is on; at 0 or below the
                        // sign is off.
                        lastnum = MAX_COST_TIME + 1 - ModelManager.GetModel<GlobalModel>().treasuryFree;
                        mLbCount.text = lastnum.ToString();
                        mSign.SetActive(lastnum > 0);
                        break;
                    case "Arena":
                        mArenaModel = ModelManager.GetModel<ArenaModel>();
                        // A negative count is treated as not yet loaded: the view is requested,
                        // and OnOpenArena writes the count when notified. The sign follows the
                        // count read here, since OnOpenArena updates only the text.
                        if (mArenaModel.count < 0)
                        {
                            mArenaModel.OpenArenaView();
                            mArenaModel.AddObserver("Open_arena_view", OnOpenArena);
                        }
                        else
                        {
                            mLbCount.text = mArenaModel.count + "/10";
                        }
                        mSign.SetActive(mArenaModel.count > 0);
                        break;
                    case "UnderPalace":
                        mUnderPalaceModel = ModelManager.GetModel<UnderPalaceModel>();
                        // The observer is added before the request so the reply reaches
                        // GetViewInfoCallBack. The plain count label is hidden because the palace
                        // info panel carries the counts.
                        mUnderPalaceModel.AddObserver("Get_palace_list_succee", GetViewInfoCallBack);
                        mUnderPalaceModel.RequestOpenPalaceView();
                        mLbCount.gameObject.SetActive(false);
                        break;
                    case "WorldBoss":
                        mBossModel = ModelManager.GetModel<WorldBossModel>();
                        // Besides subscribing and requesting, this calls OnOpenBossView at once
                        // with whatever bossValue the model already holds, so the entry shows a
                        // state before any reply.
                        mBossModel.AddObserver("openWorldBoss", OnOpenBossView);
                        mBossModel.RequestOpenWorldBoss();
                        OnOpenBossView();
                        break;
                    case "Quest":
                        mLbCount.gameObject.SetActive(false);
                        break;
                    case "TreasureMap":
                        {
                            mLbCount.gameObject.SetActive(false);
                            mTreasureMapModel = ModelManager.GetModel<TreasureMapModel>();
                            // OpenView notices go to SetHongDian, which lights the sign only when
                            // data comes with them.
                            mTreasureMapModel.AddObserver("OpenView", SetHongDian);
                            mTreasureMapModel.OpenView();
                        }
                        break;
                    default:
                        mLbCount.text = string.Empty;
                        break;
                }

            }         
        }
    }  
    /// <summary>
    /// 点击按钮
    /// </summary>
    void OnClickButton()
    {
       
        AudioManager.PlayButtonSound();
        // Nothing happens without an eventHandler. Under-palace clicks are gated by ClickEnter,
        // and all others go straight out as "Click".
        if (eventHandler != null)
        {
            if (mXml.key == "UnderPalace")
            {
                ClickEnter();
            }
            else
            {
                eventHandler("Click", mData);
                if (mXml != null && mXml.key == "UnderPalace")
                {
                    mSign.SetActive(false);
                }
            }
        }
    }


    /// <summary>
    /// 点击进入
    /// </summary>
    void ClickEnter()
    {
        // With no palace data the click is dropped.
        if (mUnderPalaceModel.AllPalaceMap.Count == 0)
        {
            return;
        }
        // State 1, and any state other than 0, passes straight through. State 0 passes when free
        // attempts remain; otherwise it asks for confirmation, or, once buy_proc is 3 or more
        // without item 12030204, shows a short notice instead. A negative buy_proc with no free
        // attempts does nothing.
        if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 1)                                               // 挑战模式(正常挑战和自动挑战)
        {
            eventHandler("Click", mData);
        }
        else if (mUnderPalaceModel.AllPalaceMap[0].is_broken == 0)                                          // 进入下一关
        {
            if(mUnderPalaceModel.AllPalaceMap[0].free_time > 0)                                             // 免费挑战
            {
                eventHandler("Click", mData);
            }
            else
            {
                if (mUnderPalaceModel.AllPalaceMap[0].buy_proc >= 0)                                    // 购买挑战
                {
                    if (mGloablModel.GetItemCount(12030204) > 0)                                        // 不为0
                    {
                        Alert.Show(XmlModel.GetLanguage("under_tip_free"), string.Empty, 3, null, OnConfirm);
                    }
                    else
                    {                     
                        if (mUnderPalaceModel.AllPalaceMap[0].buy_proc < 3)
                        {                           
                            // The quoted price comes from row buy_proc + 1, so buy_proc 0 quotes
                            // row 1.
                            XmlMausolenumBuy buyIndex = XmlModel.Get<XmlMausolenumBuy>(mUnderPalaceModel.AllPalaceMap[0].buy_proc + 1);                            
                            Alert.Show(string.Format(XmlModel.GetLanguage("under_tip"), buyIndex.buy_price), string.Empty, 3, null, OnConfirm);
                        }
                        else
                        {
                            LabelAlert.Show(XmlModel.GetLanguage("under_over"), null, 1.5f, 888);
                        }
                    }
                }
            }
        }
        else                                                                                                                                         // 打完最后一关
        {
            eventHandler("Click", mData);
        }
    }

    private void OnConfirm(int type)
    {
        if (type == 1)
        {
            // The check runs again on confirm. The click goes out if gold covers the row's price
            // or item 12030204 is held; otherwise a pay prompt appears, and its answer 1 opens
            // Pay.
            XmlMausolenumBuy buyIndex = XmlModel.Get<XmlMausolenumBuy>(mUnderPalaceModel.AllPalaceMap[0].buy_proc + 1);                                      // 这次购买需要多少元宝

            if((mGloablModel.User.gold >= buyIndex.buy_price) || mGloablModel.GetItemCount(12030204) > 0)
            {
                if (eventHandler != null)
                {
                    eventHandler("Click", mData);
                }
            }
            else
            {
                Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, (int detail) =>
                {
                    if (detail == 1)
                    {
                        ModuleManager.Show("Pay", false);
                    }
                });
                // The yes label is replaced after Show returns, through the Alert it hands back.
                alert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }       
    }

    // 竞技场次数
    private void OnOpenArena(object data)
    {
        // The observer removes itself on the first notice, so only one reply updates the text.
        // Later commits with a loaded count set the text directly.
        mArenaModel.RemoveObserver("Open_arena_view", OnOpenArena);
        mLbCount.text = mArenaModel.count + "/10";
    }

    private void OnOpenBossView(object data = null)
    {
        // 如果世界boss关闭
        if (mBossModel.bossValue != null && mBossModel.bossValue.Open_flag == 0)
        {
            // Open_flag 0 starts the countdown from Left_time. A null bossValue or any other flag
            // hides the count, lights the sign and stops the timer.
            StartUpateTime();
        }
        else
        {
            mLbCount.gameObject.SetActive(false);
            mSign.SetActive(true);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
    }

    private void StartUpateTime()
    {
        // Each call resets mTime from Left_time and re-registers UpdateTime at 1.0 after removing
        // the earlier registration, so repeated openWorldBoss notices restart the countdown.
        mTime = mBossModel.bossValue.Left_time;
        mLbCount.gameObject.SetActive(true);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1.0f);
    }

    private void UpdateTime()
    {
        // Each tick counts down by one. Left_time 3 shows 2, then 1, then hides the label and
        // stops; a Left_time of 0 or less hides it on the first tick. Until that first tick the
        // label keeps its previous text.
        mTime--;
        if (mTime <= 0)
        {
            mLbCount.gameObject.SetActive(false);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
        else
        {
            mLbCount.text = TimeHelper.GetString(mTime);
        }
    }
}
