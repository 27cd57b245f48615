/*
 * Shows the chest-task tab: a countdown until the current chest can be opened, the list of chests,
 * a panel listing the last reward collected, and a countdown to the next periodic refresh. Start
 * builds the lists, registers observers on TaskModel, GlobalModel and CityModel, and asks the
 * model for data with OpenChestTaskView. The model's "GetViewChest" and "GetChestReward"
 * notifications then drive DisplayView, which resets the chest countdown and fills or updates the
 * chest list. Two one-second timers run alongside: CounterChestTask while a chest is counting
 * down, and CounterRefresh until the view is destroyed. Each one re-requests data when it reaches
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class TaskChestView : TabView
{
    /// <summary>
    /// Queue type passed to RequestSpeedqueue when a chest task is sped up.
    /// </summary>
    private const int FAST_ITEM_TYPE = 6;
    private TaskModel mModel;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;
    /// <summary>
    /// Chest task that was counting down at the last DisplayView. The fast button reads its open_lv
    /// and OnFastClearCD reads its id, so it stays null until a response arrives.
    /// </summary>
    private CastleChestTaskValue mLastFastTaskID;

    [Tooltip("上方倒计时总窗口")] [SerializeField]
    private GameObject mObjRefreshView;

    [Tooltip("开启宝箱倒计时进度条")] [SerializeField]
    private UIProgressBar mTimeSlider;

    [Tooltip("加速宝箱倒计时按钮")] [SerializeField]
    private UIButton mBtnFast;

    [Tooltip("开启宝箱倒计时时间标签")] [SerializeField]
    private UILabel mLbTime;

    /// <summary>
    /// Time left before the counting chest is ready. DisplayView sets it from count_time, and
    /// CounterChestTask lowers it once per second.
    /// </summary>
    private TimeValue mChestCountTime;

    [Tooltip("宝箱列表")] [SerializeField]
    private UIListLayoutTiled mListChest;

    /// <summary>
    /// Maps a list position to its renderer. It is filled when the chest list is first populated,
    /// so later responses can update renderers in place.
    /// </summary>
    private Dictionary<int, UITaskChestItemRenderer> mDicChest;

    [Tooltip("宝箱奖励窗口")] [SerializeField]
    private GameObject mObjReward;

    [Tooltip("任务奖励列表")] [SerializeField]
    private UIListContent mListReward;

    [Tooltip("刷新宝箱倒计时标签")] [SerializeField]
    private UILabel mLbRefresh;

    /// <summary>
    /// Time left until the next scheduled refresh. Start and CounterRefresh compute it from server
    /// time.
    /// </summary>
    private TimeValue mRefreshCountTime;

    /// <summary>
    /// Runs each time the tab is shown and undoes the swap GetRewardCallBack makes, so the reward
    /// panel is hidden and the refresh label is visible again.
    /// </summary>
    protected override void OnEnable()
    {
        mObjReward.SetActive(false);
        mLbRefresh.gameObject.SetActive(true);
    }

    /// <summary>
    /// The lists, mChestCountTime and mRefreshCountTime are created before the observers are
    /// registered and the data request is sent, because DisplayView writes to them.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        var lbRefresh = UnityHelper.GetLabel(transform, "RefreshInfo/lbTitle");
        lbRefresh.text = XmlModel.GetLanguage("task_chest_refresh_title");

        var lbGetRewardTitle = UnityHelper.GetLabel(mObjReward, "lbName");
        lbGetRewardTitle.text = XmlModel.GetLanguage("com_getreward");

        mChestCountTime = new TimeValue();

        // Opens the speed-up popup with the remaining seconds and the open_lv of the chest task
        // recorded by DisplayView.
        EventDelegate.Add(mBtnFast.onClick, delegate() { FastPopup.Show(mChestCountTime.AllSecond, XmlModel.GetLanguage("task_chest_fast"), mLastFastTaskID.open_lv); });

        mDicChest = new Dictionary<int, UITaskChestItemRenderer>();
        mListChest.DataProvider = new ListCollection();
        mListChest.ItemRenderer = LoadItemAtModule("TaskChestItemRenderer", "Task");
        mListChest.EventHandler = TaskHandler;

        // Each field is its TimeValue limit minus the current value minus one. For example, with
        // minute and second limits of 60, a time of mm:ss 35:20 gives 24:39, so the countdown ends
        // one second before the hour field rolls over.
        var min = TimeHelper.GetServerTime();
        mRefreshCountTime = new TimeValue(TimeValue.HOUR - min.Hour - 1, TimeValue.MINUTE - min.Minute - 1, TimeValue.SECOND - min.Second - 1);
        mLbRefresh.text = string.Format(XmlModel.GetLanguage("task_chest_refresh_new"), mRefreshCountTime);
        // Repeat count -1 keeps this timer running. Only OnDestroy removes it.
        UpdateManager.GetInstance().AddTimerHandler(CounterRefresh, 1F, -1);

        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = AssetManager.LoadAtModule("ItemItemRender", "Controls");
        mListReward.eventHandler = OnClickRewardItem;

        mModel = ModelManager.GetModel<TaskModel>();
        // Observers are registered before OpenChestTaskView so that its response reaches
        // DisplayView.
        mModel.AddObserver("GetViewChest", DisplayView);
        mModel.AddObserver("GetChestReward", GetRewardCallBack);
        mModel.OpenChestTaskView();

        mGlobalModel = GlobalModel.GetInstance();
        // FastClearCD is a shared global event, so OnFastClearCD checks whether this view is
        // active before acting.
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("FastChestTask", OnFastTaskSuccess);
    }


    /// <summary>
    /// Handles a PresultCastleListValue, either from "GetViewChest" or passed on by
    /// GetRewardCallBack.
    /// </summary>
    private void DisplayView(object obj)
    {
        var prcValue = obj as PresultCastleListValue;
        if (mTabData.eventHandler != null)
        {
            // The tab badge shows the number of chests waiting or ready. For example, 2 gives num
            // 2 with the flag set, and 0 clears the flag.
            int num = mModel.ChestDataCache.data.waitOrGetChestNum;
            bool flag = 0 != num;
            mTabData.num = num;
            mTabData.isFlag = flag;
            mTabData.eventHandler("UPDATE_TABVIEW_DATA", mTabData);
        }

        mChestCountTime.SetTime(prcValue.data.count_time);
        // The timer is removed before it may be added again, so repeated responses never stack
        // several CounterChestTask handlers.
        UpdateManager.GetInstance().RemoveTimerHandler(CounterChestTask);
        mObjRefreshView.SetActive(prcValue.data.isWaitOrGetChest);
        mTimeSlider.gameObject.SetActive(prcValue.data.isWaitOrGetChest);
        // The speed-up button is shown only while there is time left to skip.
        mBtnFast.gameObject.SetActive(!mChestCountTime.IsEqualZero());

        if (!mChestCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().AddTimerHandler(CounterChestTask, 1f, -1);
            // Fill is the elapsed share of HOUR_SECOND. For example, with HOUR_SECOND at 3600 and
            // 900 seconds left, the bar is 0.75 full.
            mTimeSlider.value = 1f - (float)mChestCountTime.AllSecond / TimeValue.HOUR_SECOND;
            mLbTime.text = mChestCountTime.ToString();

            var ctaskValue = prcValue.data.GetCountingTask;
            // An open speed-up popup gets the new count_time only if the same task is still
            // counting. A different task or no task sends 0 instead.
            if (ctaskValue != null && mLastFastTaskID != null && mLastFastTaskID.id == ctaskValue.id)
            {
                mGlobalModel.NotifyAnObserver("UpdateFastPopup", prcValue.data.count_time);
            }
            else
            {
                mGlobalModel.NotifyAnObserver("UpdateFastPopup", 0);
            }

            mLastFastTaskID = ctaskValue;
        }
        else
        {
            mGlobalModel.NotifyAnObserver("UpdateFastPopup", 0);
            mTimeSlider.value = 1f;
            // Zero remaining time means the chest is ready, so the bar is full and the label shows
            // the collect text.
            mLbTime.text = XmlModel.GetLanguage("task_chest_get");
        }


        if (prcValue.data.data != null)
        {
            // On the first non-null data, the chest list is filled and each child renderer is
            // cached by its "item" + index name. Later responses only reassign Data on those
            // cached renderers by index, so they rely on the array being no longer than the first
            // one.
            if (mListChest.DataProvider.Count == 0)
            {
                foreach (var v in prcValue.data.data)
                {
                    mListChest.DataProvider.Add(v);
                }

                mListChest.childrenCount = mListChest.DataProvider.Count;
                for (int i = 0; i < mListChest.childrenCount; i++)
                {
                    mDicChest[i] = UnityHelper.Get<UITaskChestItemRenderer>(mListChest, "item" + i);
                }
            }
            else
            {
                for (int i = 0; i < prcValue.data.data.Length; i++)
                {
                    mDicChest[i].Data = prcValue.data.data[i];
                }
            }
        }
        else
        {
            // Clearing the provider makes the next non-null response take the populate branch
            // again, which overwrites the cached renderers.
            mListChest.DataProvider.Clear();
        }

        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTask");
        }
    }

    /// <summary>
    /// Chest item renderers raise "GetReward" with their CastleChestTaskValue. Other event types
    /// are ignored.
    /// </summary>
    private void TaskHandler(string type, object data)
    {
        switch (type)
        {
            case "GetReward":
                mModel.GetChestReward((data as CastleChestTaskValue).id);
                break;
        }
    }

    private void OnClickRewardItem(string type, object obj)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(obj, null, 1);
    }

    /// <summary>
    /// Refreshes the view first, then shows the reward feedback only when the response carries
    /// rewards. The reward panel replaces the refresh label until OnEnable runs again.
    /// </summary>
    private void GetRewardCallBack(object obj)
    {
        DisplayView(obj);
        var prcValue = obj as PresultCastleListValue;
        if (prcValue.reward != null)
        {
            var msg = string.Format(XmlModel.GetLanguage("task_get_tip"), XmlModel.GetLanguage("task_chest_title"));
            TextAlert.Show(msg, ColorConfig.Green, 45);

            RewardAnimationPopup.Show(prcValue.reward);
            //  主城水晶加动画
            TavernHolyWaterController.UpdataCrystalNum(prcValue.reward);

            AudioManager.PlaySound("get_award");
            mObjReward.SetActive(true);
            mLbRefresh.gameObject.SetActive(false);
            // The list is cleared before rewards are added, so it holds only the latest
            // collection.
            mListReward.DataProvider.Clear();
            foreach (var v in prcValue.reward)
            {
                mListReward.DataProvider.Add(v);
            }
            mListReward.childrenCount = mListReward.DataProvider.Count;
            mListReward.InvalidAnimateNow();
        }
    }


    private void OnFastClearCD(object obj)
    {
        SFastClearCD fastClearCD = (SFastClearCD)obj;

        // Inactive tabs ignore the shared event, so only a visible chest view sends a speed-up
        // request for its chest task.
        if (gameObject.activeInHierarchy)
        {
            mCityModel.RequestSpeedqueue(mLastFastTaskID.id, FAST_ITEM_TYPE, fastClearCD.itemID, fastClearCD.number, fastClearCD.buyFlag);
        }
    }

    /// <summary>
    /// After a successful speed-up, the data is requested again to pick up the new countdown.
    /// </summary>
    private void OnFastTaskSuccess(object obj)
    {
        mModel.OpenChestTaskView();
    }


    /// <summary>
    /// Ticks once per second. At zero it removes itself and requests fresh data, so the chest shows
    /// as ready.
    /// </summary>
    private void CounterChestTask()
    {
        mChestCountTime--;
        mLbTime.text = mChestCountTime.ToString();
        UITweenBar.Begin(mTimeSlider,
            1f - (float)(mChestCountTime.AllSecond) / TimeValue.HOUR_SECOND,
            1f,
            0);
        if (mChestCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(CounterChestTask);
            mModel.OpenChestTaskView();
        }
    }

    /// <summary>
    /// Unlike the chest timer, this one is never removed on zero. It recomputes the time to the
    /// next rollover and requests fresh data.
    /// </summary>
    private void CounterRefresh()
    {
        mRefreshCountTime--;
        mLbRefresh.text = string.Format(XmlModel.GetLanguage("task_chest_refresh_new"), mRefreshCountTime);
        if (mRefreshCountTime.IsEqualZero())
        {
            var min = TimeHelper.GetServerTime();
            mRefreshCountTime = new TimeValue(TimeValue.HOUR - min.Hour - 1, TimeValue.MINUTE - min.Minute - 1, TimeValue.SECOND - min.Second - 1);
            mModel.OpenChestTaskView();
        }
    }

    /// <summary>
    /// The null checks cover a view destroyed before Start assigned the models. Removing the timers
    /// is harmless if they were never added.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GetViewChest", DisplayView);
            mModel.RemoveObserver("GetChestReward", GetRewardCallBack);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }


        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("FastChestTask", OnFastTaskSuccess);
        }

        UpdateManager.GetInstance().RemoveTimerHandler(CounterChestTask);
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
    }
}
