/*
 * Shows a building-upgrade tab whose tiled list and labels are rebuilt from CityModel.buildsCache
 * each time the model reports build info, an upgrade, a queue speed-up or an added queue. The
 * list's item renderers report clicks through OnClickHead as string events: "ClickUpgrapBuild",
 * "ClickSubColdTime" and "ClickTimeOut". OnClickHead turns these into model requests, and the
 * model's answers come back through the observers, which refresh the view again. The two renderer
 * classes below each run their own one-second countdown through UpdateManager. Each removes its
 * handler before adding it and again on destroy, so one renderer never ticks twice.
 */
using UnityEngine;

/// <summary>
/// 建筑升级流程。
/// </summary>
public class ProcessUpgradeController : TabView
{


    /// <summary>
    /// The tiled list whose DataProvider is set to mList on every refresh; its clicks arrive in
    /// OnClickHead.
    /// </summary>
    private UIListLayoutTiled mBuildList;

	private CityModel mCityModel;

    /// <summary>
    /// Kept in a field so the confirmation callback can still read the queue id after the gold
    /// alert closes.
    /// </summary>
    private ColdListValue mLastColdTime;              //最后点中冷却CD的列队数据

    //数据列表
    private ListCollection mList;

    private UILabel mLblGold;
    private UILabel mLblBao;                //宝石

    /// <summary>
    /// Scroll position of the list panel, saved when an upgrade is clicked; refreshes spring the
    /// panel back to it, but only once it is 300 or more.
    /// </summary>
    private float mLastListPosY = 0;

    private GameObject mListPanel;

    /// <summary>
    /// Last result given to OpenBuildInfoBack; null until a ResultBuildingValue arrives, and
    /// ClickAddTeam does nothing while it is null.
    /// </summary>
    private ResultBuildingValue mValue;     //缓存拿到的数据
    private UIButton mBtnAddTeam;           //增加列队
    private UILabel mLblTimes;//次数


	protected override void Start ()
    {
		// The widget lookups below must finish before the first OpenBuildInfoBack call, because
		// that call writes to the labels, the button and the list.
		mCityModel = ModelManager.GetModel<CityModel>();

        mCityModel.AddObserver("GetBuildInfo", OpenBuildInfoBack);
        mCityModel.AddObserver("UpGradeBuild", UpLevelBack);
        // Speed-up and add-queue replies share one handler; it ignores the payload and redraws
        // from the model's cache.
        mCityModel.AddObserver("Speedqueue", ClearOrAddColdTimeBack);
        mCityModel.AddObserver("Addbuildqueue", ClearOrAddColdTimeBack);


        mListPanel = UnityHelper.GetObject(transform, "BuildScrollView");
        mBuildList = UnityHelper.Get<UIListLayoutTiled>(transform, "BuildScrollView/ListContent");
        mBuildList.ItemRenderer = AssetManager.LoadAtModule("ProcessBuildItemRenderer", "Process");
        mBuildList.EventHandler = OnClickHead;

        mLblGold = UnityHelper.GetLabel(transform, "gold/Label");
        mLblBao = UnityHelper.GetLabel(transform, "bao/Label");

        mBtnAddTeam = UnityHelper.GetButton(transform, "add");
        EventDelegate.Add(mBtnAddTeam.onClick, ClickAddTeam);
        mLblTimes = UnityHelper.GetLabel(transform, "times");

        mList = new ListCollection();

        // Fills the view at once from cached data; if the cache is not a ResultBuildingValue,
        // nothing is drawn until a "GetBuildInfo" notification arrives.
        OpenBuildInfoBack(mCityModel.buildsCache);

        base.Start();
    }


    protected override void OnDestroy()
    {
		// The model may still be null if Start never ran, so the observers are removed only when
		// it was obtained.
		if(mCityModel != null)
		{
	        mCityModel.RemoveObserver("GetBuildInfo",OpenBuildInfoBack);
            mCityModel.RemoveObserver("Speedqueue",ClearOrAddColdTimeBack);
            mCityModel.RemoveObserver("Addbuildqueue", ClearOrAddColdTimeBack);
			mCityModel.RemoveObserver("UpGradeBuild",UpLevelBack);
		}
    }

    private void OnClickHead(string type, object data)
    {
        if (type == "ClickUpgrapBuild")
        {
            BuildingValue build = data as BuildingValue;

            // Only sends the request; the view refreshes when the model answers through
            // "UpGradeBuild" and UpLevelBack.
            mCityModel.RequsetUpGradeBuilding(build.bid);

            //移动到相应的位置
            mLastListPosY = mListPanel.transform.localPosition.y;
        }
        else if (type == "ClickSubColdTime")
        {
            mLastColdTime = data as ColdListValue;

            // Asks for confirmation only when the setting is on and more than 300 seconds remain;
            // shorter cooldowns are sped up at once. The minutes shown use integer division plus
            // one: ctime 301 gives 6 and 360 gives 7.
            if (SettingConfig.isGoldBuildCD && mLastColdTime.ctime > 300)
            {
                GoldAlert.Show(SettingConfig.isGoldBuildCD,string.Format(XmlModel.GetLanguage("city_cleartime"),  mLastColdTime.ctime / 60 + 1),XmlModel.GetLanguage("com_tips"),3,null,detail=>
                {
                    if (detail == 1)
                    {
                        mCityModel.RequestSpeedqueue(mLastColdTime.qid);
                    }
                });
            }
            else
            {
                mCityModel.RequestSpeedqueue(mLastColdTime.qid);
            }

        }
		else if(type == "ClickTimeOut")
		{
            // Raised when a renderer's countdown ends; this only redraws from the cache and sends
            // no request.
            OpenBuildInfoBack(mCityModel.buildsCache);
		}
    }


    private void ClickAddTeam()
    {
        if (mValue == null)
        {
            return;
        }
        // A queue can be bought only while the server's maxteam is below the model's maxTimeCount;
        // otherwise message "3_9" is shown.
        if (mValue.maxteam < mCityModel.maxTimeCount)
        {
            // A confirmation dialog appears only when nowTimeCount is in [1, maxTimeCount); at 0
            // the gold check runs straight away. Price 1 is used when nowTimeCount <= maxTimeCount
            // - 1, else price 2. For example, max 4 and now 2 gives price 1, and now 4 gives price
            // 2. Both prices are parsed with int.Parse from language strings.
            if (mCityModel.nowTimeCount >= 1 && mCityModel.nowTimeCount < mCityModel.maxTimeCount)
            {
                Alert.Show(string.Format(XmlModel.GetLanguage("city_addTime"),
                    mCityModel.nowTimeCount <= mCityModel.maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2"))),
                    null,
                    15,
                    null,
                    detail=>
                    {
                        if(detail == 1)
                        {
                            CheckHasGold(mCityModel.nowTimeCount <= mCityModel.maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2")));
                        }
                    }
                );
            }
            else
            {
                CheckHasGold(mCityModel.nowTimeCount <= mCityModel.maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2")));
            }

        }
        else
        {
            LabelAlert.Show(XmlModel.GetLanguage("3_9"));
        }
    }

    private void CheckHasGold(int cost)
    {
        // Compares against the user's gold, the same value OpenBuildInfoBack shows in mLblBao.
        if (GlobalModel.GetUser().gold >= cost)
        {
            mCityModel.RequestAddbuildqueue();
        }
        else
        {
            // When gold is short, the user is offered the Pay module instead; the Yes button's
            // text is replaced after the alert is created.
            var alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, detail =>
             {
                 if (detail == 1)
                 {
                     ModuleManager.Show("Pay");
                 }
             });
            alert.LabelYes = XmlModel.GetLanguage("under_pay");
        }
    }

    private void ClearOrAddColdTimeBack(object data)
    {
        OpenBuildInfoBack(mCityModel.buildsCache);
    }


    private void OpenBuildInfoBack(object data)
    {
        // The cast yields null for any other payload, and then nothing is redrawn; mValue still
        // becomes null, which also disables ClickAddTeam.
        mValue = data as ResultBuildingValue;
        if (mValue != null)
        {
            // mList is reused across refreshes, so it is cleared first to avoid duplicate rows.
            mList.Clear();

            // Counts queue entries with time left, shown as busy/maxteam: ctimes [120, 0, 45] with
            // maxteam 3 show "2/3".
            int times = 0;
            if (mValue.coldlist != null)
            {
                for (int i = 0; i < mValue.coldlist.Length; i++)
                {
                    if (mValue.coldlist[i].ctime > 0)//当前存在的列队数
                    {
                        times++;
                    }
                }
            }
            mLblTimes.text = times + "/" + mValue.maxteam;

            // blist must be non-null here; unlike coldlist it is not checked.
            for (int i = 0; i < mValue.blist.Length; i++)
            {
                mList.Add(mValue.blist[i]);
            }
            // The add-queue button is hidden once maxteam reaches 4.
            mBtnAddTeam.gameObject.SetActive(mValue.maxteam < 4);
            mBuildList.DataProvider = mList;

            

            // The entry animation plays only on a refresh that finds isFirst true; clearing the
            // flag stops later refreshes from replaying it.
            if (mCityModel.isFirst)
            {
                mBuildList.InvalidAnimateNow(1);
            }
            mCityModel.isFirst = false;

            // mLblGold shows the user's silver, and mLblBao shows gold.
            mLblGold.text = GlobalModel.GetUser().silver.ToString();
            mLblBao.text = GlobalModel.GetUser().gold.ToString();

            if (mLastListPosY >= 300)
            {
                // Springs back to the saved y at very high strength, so the list returns to where
                // the user clicked upgrade almost at once.
                SpringPanel.Begin(mListPanel, new Vector3(mListPanel.transform.localPosition.x, mLastListPosY), 200000);

            }
        }
    }

    private void UpLevelBack(object data)
    {
        GameObject panel = UnityHelper.GetObject(transform, "Panel");

        TextAlert.Show(XmlModel.GetLanguage("city_gradeup"), Color.green);

        // Redraws from the model's cache instead of the payload.
        OpenBuildInfoBack(mCityModel.buildsCache);
    }
}



/// <summary>
/// Draws one build-queue slot. A qid above 0 is a busy queue with a red countdown and a speed-up
/// button. -1 is an idle slot, -2 an empty slot with an add button, and any other qid hides the
/// item.
/// </summary>
public class UIProcessBuildColdItemRenderer : UIItemRenderer
{

    private UILabel mLblShow;
    private UIButton mBtnAdd;
    private UIButton mBtnSub;

    /// <summary>
    /// Seconds left on the countdown; UpdateServerTime prints it and then takes one away.
    /// </summary>
    private int times = 0;

    private CityModel mModel;

    private ColdListValue value;

	protected override void Start ()
    {
		mModel = ModelManager.GetModel<CityModel>();
		// A successful speed-up stops this slot's countdown.
		mModel.AddObserver("Speedqueue",removeTimeSuccess);
        mLblShow = UnityHelper.GetLabel(transform, "Label");
        mBtnAdd = UnityHelper.GetButton(transform, "add");
        EventDelegate.Add(mBtnAdd.onClick, ClickAdd);
        mBtnSub = UnityHelper.GetButton(transform, "sub");        
        EventDelegate.Add(mBtnSub.onClick, ClickSub);
        base.Start();
    }


    protected override void CommitData()
    {
        if (mData != null)
        {

            value = mData as ColdListValue;
            if (value.qid > 0)//功能建造
            {
                mLblShow.text = "[ff0000]" + XmlModel.GetLanguage("city_duilie") + " 00:00:00[-]";
                mBtnSub.gameObject.SetActive(true);
                mBtnAdd.gameObject.SetActive(false);

                // Countdown starts from the queue's ctime; a ctime of 0 or less only shows zero
                // time.
                times = value.ctime;
                StartServerTime(times);
            }
            else
            {
                mBtnSub.gameObject.SetActive(false);
                mBtnAdd.gameObject.SetActive(true);

                // An idle queue shows zero time with both buttons hidden.
                if (value.qid == -1)//可续杯
                {
                    mLblShow.text = XmlModel.GetLanguage("city_duilie") + " 00:00:00";

                    mBtnAdd.gameObject.SetActive(false);
                    gameObject.SetActive(true);
                }
                else if (value.qid == -2)//加号
                {
                    mLblShow.text = XmlModel.GetLanguage("city_duilienull");

                    mBtnAdd.isEnabled = true;
                    gameObject.SetActive(true);
                }
                else
                {
                    // Any other non-positive qid hides the whole item.
                    mLblShow.text = XmlModel.GetLanguage("city_duilienull");

                    mBtnAdd.isEnabled = true;
                    gameObject.SetActive(false);
                }

                // Removes any countdown left from earlier busy data; it would otherwise keep
                // overwriting this label.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            }
        }
    }

    private void StartServerTime(long time)
    {
        if (time > 0)
        {
            // The first value is drawn at once, and the handler is removed before it is added so
            // repeated CommitData calls never register it twice.
            UpdateServerTime();
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1f, -1);
        }
        else
        {
            mLblShow.text = XmlModel.GetLanguage("city_duilie") + " 00:00:00";
        }
    }


    //更新倒计时
    private void UpdataCountDownTime()
    {
        UpdateServerTime();

        // Printing happens before the decrement, so the stop comes one tick after 00:00:00 is
        // shown. With times 2, StartServerTime prints 2, the ticks print 1 and then 0, and the
        // next tick stops at -1.
        if (times < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            mBtnSub.gameObject.SetActive(false);
            mBtnAdd.gameObject.SetActive(true);

            mLblShow.text = XmlModel.GetLanguage("city_duilie") + " 00:00:00";
            // Both buttons end up hidden, matching the idle state in CommitData.
            mBtnAdd.gameObject.SetActive(false);
        }
    }

    //更新倒计时时间
    private void UpdateServerTime()
    {
        // Hours do not wrap at 24: 3725 seconds shows as 01:02:05.
        mLblShow.text = "[ff0000]" + XmlModel.GetLanguage("city_duilie") + " " + string.Format("{0:00}:{1:00}:{2:00}",
                                                           times / 3600,
                                                           (times % 3600) / 60,
                                                           (times % 3600) % 60
                                                           ) + "[-]";

        times--;
    }

    private void ClickAdd()
    {
        // Uses the same range test as ClickAddTeam; the dialog's result goes to OnConfirmAdd, and
        // outside the range it proceeds as if confirmed.
        if (mModel.nowTimeCount >= 1 && mModel.nowTimeCount < mModel.maxTimeCount)
        {
            Alert.Show(string.Format(XmlModel.GetLanguage("city_addTime"),
                mModel.nowTimeCount <= mModel.maxTimeCount - 1 ? int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_1")) : int.Parse(XmlModel.GetLanguage("city_jianzhuduilie_price_2"))),
                null,
                15,
                null, OnConfirmAdd);
        }
        else
        {
            OnConfirmAdd(1);
        }
    }

	private void OnConfirmAdd(int type)
	{
		// Only result 1, the confirm choice, raises the event.
		if (type == 1) {
			if (eventHandler != null) {
				eventHandler("ClickAddTeam", mData);
			}
		}
	}

    private void ClickSub()
    {
        if (eventHandler != null)
        {
            // Sends this slot's ColdListValue; OnClickHead reads its qid and ctime.
            eventHandler("ClickSubColdTime", mData);
        }
    }

	private void removeTimeSuccess(object data)
	{
		UpdateManager.GetInstance().RemoveTimerHandler (UpdataCountDownTime);
	}

    void OnDestroy()
    {
        // The timer is removed on destroy so UpdateManager stops calling into a dead object.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);

		if(mModel!=null)
		{
			mModel.RemoveObserver("Speedqueue",removeTimeSuccess);
		}
    }
}


/// <summary>
/// Draws one row of the upgrade list: either a FreeBuildActionListValue summary of remaining
/// actions, or a BuildingValue with its level. A building with a queue entry in the model's cold
/// list gets a cooldown bar instead. Clicking the row asks to upgrade; clicking the bar asks to
/// speed up.
/// </summary>
public class UIProcessBuildItemRenderer : UIItemRenderer
{
    private CityModel mCityModel;

    private UILabel mLblName;
    private UILabel mLblLevel;

    private UISprite mSpHead;

    private GameObject mObProgress;     //冷却时间遮罩
    private UIProgressBar mProgress;      //进度条
    private UILabel mLblNumber;         //冷却时间数字

    /// <summary>
    /// Counts down once per second; at 0 or below the bar hides and "ClickTimeOut" is raised.
    /// </summary>
    private int ctime = 0;            //剩余冷却时间
    private int mMaxTime = 0;         //总共冷却时间

    private ColdListValue coldData;

	protected override void Start ()
    {
		mCityModel = ModelManager.GetModel<CityModel>();

        mLblLevel = UnityHelper.GetLabel(transform, "Level/num");
        mLblName = UnityHelper.GetLabel(transform, "name");

        mSpHead = UnityHelper.GetSprite(transform, "head");

        mObProgress = UnityHelper.GetObject(transform, "ProgressBar");
        mProgress = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar/progressBar");
        mLblNumber = UnityHelper.GetLabel(transform, "ProgressBar/numberLbl");


        // The whole row raises the upgrade event, while the progress bar has its own handler for
        // speeding up.
        UIEventListener.Get(gameObject).onClick = ClickBuildUp;
        UIEventListener.Get(mObProgress.gameObject).onClick = ClickDeleteTime;

        base.Start();
    }

    protected void OnDestroy()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            //建筑升级数据
            if (mData is FreeBuildActionListValue)
            {
                FreeBuildActionListValue freeData = mData as FreeBuildActionListValue;

                mObProgress.gameObject.SetActive(false);
                mLblLevel.gameObject.SetActive(true);

                // Type 1 shows the user's orders; types 2, 4, 5 and 6 show max - cur; type 3 shows
                // cur. When none are left the text is a red 0/max, so max 5 and cur 3 gives white
                // "2/5" and cur 5 gives red "0/5". Other types leave the name and level text
                // unchanged.
                switch (freeData.type)
                {
                    case 1://令牌
                        mLblName.text = XmlModel.GetLanguage("city_order");
                        mLblLevel.text = GlobalModel.GetUser().orders > 0 ?
                            (("[ffffff]" + GlobalModel.GetUser().orders + "/" + GlobalModel.GetUser().orders_max + "[-]")) :
                            (("[ff0000]0/" + GlobalModel.GetUser().orders_max + "[-]"));
                        break;
                    case 2://野外建造
                        mLblName.text = XmlModel.GetLanguage("city_yewai");
                        mLblLevel.text = (freeData.max - freeData.cur) > 0 ?
                            (("[ffffff]" + (freeData.max - freeData.cur) + "/" + freeData.max + "[-]")) :
                            (("[ff0000]0/" + freeData.max + "[-]"));
                        break;
                    case 3://经济建筑
                        mLblName.text = XmlModel.GetLanguage("city_jingji");
                        mLblLevel.text = freeData.cur > 0 ?
                            (("[ffffff]" + freeData.cur + "/" + freeData.max + "[-]")) :
                            (("[ff0000]0/" + freeData.max + "[-]"));
                        break;
                    case 4://领土建筑
                        mLblName.text = XmlModel.GetLanguage("city_ling");
                        mLblLevel.text = (freeData.max - freeData.cur) > 0 ?
                            (("[ffffff]" + (freeData.max - freeData.cur) + "/" + freeData.max + "[-]")) :
                            (("[ff0000]0/" + freeData.max + "[-]"));
                        break;
                    case 5://炼金工坊建筑
                        mLblName.text = XmlModel.GetLanguage("city_lianjin");
                        mLblLevel.text = (freeData.max - freeData.cur) > 0 ?
                            (("[ffffff]" + (freeData.max - freeData.cur) + "/" + freeData.max + "[-]")) :
                            (("[ff0000]0/" + freeData.max + "[-]"));
                        break;
                    case 6://宝石建筑
                        mLblName.text = XmlModel.GetLanguage("city_bao");
                        mLblLevel.text = (freeData.max - freeData.cur) > 0 ?
                            (("[ffffff]" + (freeData.max - freeData.cur) + "/" + freeData.max + "[-]")) :
                            (("[ff0000]0/" + freeData.max + "[-]"));
                        break;

                }

                // The icon is picked by type, for example "process3".
                mSpHead.spriteName = "process" + freeData.type;
            }
            //建筑数据
            else if (mData is BuildingValue)
            {
                BuildingValue data = mData as BuildingValue;

                XmlBuild xmlData = XmlModel.Get<XmlBuild>(data.bid);

                mLblName.text = xmlData.name;
                mLblLevel.text = "Lv." + data.clv;

                mSpHead.spriteName = xmlData.menu_skin;

                // Queue entries are matched by qid equal to the building's bid; with no match
                // ctime stays 0 and no cooldown shows.
                ctime = 0;
                if (mCityModel.buildsCache != null && mCityModel.buildsCache.coldlist != null)
                {
                    for (int i = 0; i < mCityModel.buildsCache.coldlist.Length; i++)
                    {
                        if (mCityModel.buildsCache.coldlist[i].qid == data.bid)
                        {
                            coldData = mCityModel.buildsCache.coldlist[i];
                            ctime = mCityModel.buildsCache.coldlist[i].ctime;
                            break;
                        }
                    }
                }

                if (ctime > 0)
                {
                    mObProgress.gameObject.SetActive(true);
                    mLblLevel.gameObject.SetActive(false);

                    // The bar and the level label swap places while the cooldown runs.
                    StartColdTime();
                }
                else
                {
                    if (mObProgress != null)
                    {
                        mObProgress.gameObject.SetActive(false);
                    }
                    if (mLblLevel != null)
                    {
                        mLblLevel.gameObject.SetActive(true);
                    }
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
                }
            }
        }
    }

    //开始冷却计时
    private void StartColdTime()
    {
        // The total cooldown comes from the model for this building and level, and scales the
        // progress bar.
        mMaxTime = mCityModel.GetBuildMaxTime(((BuildingValue)mData).bid, ((BuildingValue)mData).clv);

        UpdateColdTimer();
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateColdTimer, 1f, -1);
    }

    //更新冷却时间
    private void UpdateColdTimer()
    {
        if (ctime <= 0)
        {
            if (mObProgress != null)
            {
                mObProgress.gameObject.SetActive(false);
            }
            if (mLblLevel != null)
            {
                mLblLevel.gameObject.SetActive(true);
            }

            UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);

            if (eventHandler != null)
            {
                // Tells the controller the cooldown ended, so it redraws the list from its cache.
                eventHandler("ClickTimeOut", mData);
            }
            return;
        }

        mLblNumber.text = TimeHelper.GetString(ctime);
        // Shows elapsed time as a fraction: mMaxTime 600 and ctime 150 give 450/600 = 0.75.
        mProgress.value = (float)((float)(mMaxTime - ctime) / (float)mMaxTime);

        ctime--;
    }

    private void ClickBuildUp(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler("ClickUpgrapBuild", mData);
        }
    }
    private void ClickDeleteTime(GameObject go)
    {
        if (eventHandler != null)
        {
            // Sends the matched queue entry, not the building, so the handler gets the qid it
            // needs.
            eventHandler("ClickSubColdTime", coldData);
        }
    }

}
