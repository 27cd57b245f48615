/*
 * Drives a seven-day task window whose selected day and page live in the static INDEX and PAGE
 * fields of UISevenDayItemRender, so the controller, the model request and the reward checks all
 * share them. InitView wires three lists, subscribes to the model's three notifications and
 * requests data for the current day and page. The OPEN_SEVENDAY_VIEW reply builds the reward list
 * and asks for red points, and the red-point reply rebuilds the day and page buttons; the first
 * reply also starts a one-second countdown. Selecting a button updates the statics and requests
 * again, while reward clicks either claim through the model or jump to another module. OnDestroy
 * resets the statics to DEFAULT.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SevenDayController : Window
{
    const int DAY = 7;
    const int PAGE = 3;
    /// <summary>
    /// Starting day and page for a new window; SevenDayModel.OpenSevenDayView also uses it as its
    /// default arguments.
    /// </summary>
    public const int DEFAULT = 1;

    SevenDayModel mModel;
    public UIListContent mDayList;
    public UIListContent mPageList;
    UIListContent mRewardList;

    /// <summary>
    /// Filled at the end of InitView; SetRewardView reads the task table and OnGetReward reads the
    /// jump table.
    /// </summary>
    ArrayList mXmlSevenTasks = null;
    ArrayList mXmlJumpModule = null;

    UILabel mLbRemainTime;
    UILabel mLbRewardTime;

    TimeValue mRemainTime;
    TimeValue mRewardTime;

    /// <summary>
    /// The first OPEN_SEVENDAY_VIEW payload, kept so red-point replies can rebuild the day list
    /// with its open-day count; later payloads don't replace it.
    /// </summary>
    SevenDayListValue mDayListData;

    /// <summary>
    /// Each list plays its entry animation only on its first fill; later rebuilds skip it.
    /// </summary>
    public bool mIsFirstDayAction = true;
    public bool mIsFirstPageAction = true;
    /// <summary>
    /// Stays true until the first data reply, which starts the countdown and forces the red-point
    /// request to the server instead of the model's cache.
    /// </summary>
    bool mIsFirstOpen = true;

    protected override void InitView()
    {
        UnityHelper.GetObject(mWindow, "ScrollView").SetActive(false);
        CityController.RemoveFlag("SevenDay", false);
        mLbTitle.text = XmlModel.GetLanguage("sevenday_title");

        mLbRemainTime = UnityHelper.GetLabel(transform, "Panel/lbTitle/lblActivityTime");
        mLbRewardTime = UnityHelper.GetLabel(transform, "Panel/lbTitle/lblGetRewardTime");

        UILabel mTitleRemainTip = UnityHelper.GetLabel(transform, "Panel/lbTitle/lblActivityTimeTip");
        mTitleRemainTip.text = XmlModel.GetLanguage("sevenday_remain_time");
        UILabel mTitleRewardTip = UnityHelper.GetLabel(transform, "Panel/lbTitle/lblGetRewardTimeTip");
        mTitleRewardTip.text = XmlModel.GetLanguage("sevenday_reward_time");

        mDayList = UnityHelper.Get<UIListContent>(transform, "dayButton/listContent");
        mDayList.ItemRenderer = Load("SevenDayDayItemRender");
        // Day and page buttons share one handler; day items carry page -1 and page items carry
        // index -1, which tells the two apart.
        mDayList.eventHandler = OnSelectBtn;

        mPageList = UnityHelper.Get<UIListContent>(transform, "pageButton/listContent");
        mPageList.ItemRenderer = Load("SevenDayItemRender");
        mPageList.eventHandler = OnSelectBtn;

        mRewardList = UnityHelper.Get<UIListContent>(transform, "rewardView/listContent");
        mRewardList.ItemRenderer = Load("SevenDayRewardItemRender");
        mRewardList.eventHandler = OnGetReward;

        // Observers are added before OpenSevenDayView sends the request so the reply is received.
        mModel = ModelManager.GetModel<SevenDayModel>();
        mModel.AddObserver("OPEN_SEVENDAY_VIEW", DisplayView);
        mModel.AddObserver("GET_REWARD", GetRewardSuccess);
        mModel.AddObserver("GET_REDPOINT", GetRedPoint);

        OpenSevenDayView();

        mXmlSevenTasks = XmlModel.GetAll("XmlSevenTasks");
        mXmlJumpModule = XmlModel.GetAll("XmlMissionInterface");
    }

    protected override void OnDestroy()
    {
        // The selection lives in static fields that outlive this window, so it is reset here to
        // make the next window start on day 1, page 1.
        UISevenDayItemRender.INDEX = DEFAULT;
        UISevenDayItemRender.PAGE = DEFAULT;
        base.OnDestroy();
        RemoveModelObserver();
    }

    public void OpenSevenDayView()
    {
        // The model stores this day and page, and later claims send them back with the task id.
        mModel.OpenSevenDayView(UISevenDayItemRender.INDEX, UISevenDayItemRender.PAGE);
    }

    public void RemoveModelObserver()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OPEN_SEVENDAY_VIEW", DisplayView);
            mModel.RemoveObserver("GET_REWARD", GetRewardSuccess);
            mModel.RemoveObserver("GET_REDPOINT", GetRedPoint);
        }
    }

    #region Button Events

    /// <summary>
    /// Example: clicking page 2 gives a value with index -1 and page 2, so UpdateDayList returns at
    /// once, UpdatePageList clears the old page's flag and sets PAGE to 2, and the view is
    /// requested again for the same day and page 2.
    /// </summary>
    void OnSelectBtn(string type, object data)
    {
        if (type == "Select")
        {
            AudioManager.PlayButtonSound();
            DayBtnValue value = data as DayBtnValue;
            UpdateDayList(value);
            UpdatePageList(value);
            OpenSevenDayView();
        }
    }

    /// <summary>
    /// Only the old item's selected flag is cleared and refreshed here; the new item gets its flag
    /// when SetDayList rebuilds the list after the red-point reply that follows the new request.
    /// </summary>
    void UpdateDayList(DayBtnValue dayValue)
    {
        if (dayValue.index == -1)
        {
            return;
        }
        foreach(DayBtnValue value in mDayList.DataProvider)
        {
            if (value.index == UISevenDayItemRender.INDEX)
            {
                value.isSelect = false;
                mDayList.DataProvider.UpdateItem(value);
                break;
            }
        }        
        UISevenDayItemRender.INDEX = dayValue.index;
    }

    void UpdatePageList(DayBtnValue dayValue)
    {
        if (dayValue.page == -1)
        {
            return;
        }
        foreach (DayBtnValue value in mPageList.DataProvider)
        {
            if (value.page == UISevenDayItemRender.PAGE)
            {
                value.isSelect = false;
                mPageList.DataProvider.UpdateItem(value);
                break;
            }
        }
        UISevenDayItemRender.PAGE = dayValue.page;
    }

    /// <summary>
    /// "RewardEquip" passes a task id string to claim. "Click" passes an int interface number; only
    /// the first matching row of the jump table is checked, and a number with no match does
    /// nothing.
    /// </summary>
    void OnGetReward(string type, object data)
    {
        switch (type)
        {
            case "RewardEquip":
                mModel.GetReward(data as string);
                break;
            case "Click":
                foreach (XmlMissionInterface xmlModule in mXmlJumpModule)
                {
                    if (xmlModule.interface_number != (int)data)
                    {
                        continue;
                    }
                    else
                    {
                        JudgeIfJump(xmlModule);
                        break;
                    }
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Jumps only when the player's level reaches both the building's open_point and the last
    /// '_'-separated number of the row's open_point, so a value like "3_12" requires level 12. If
    /// the module name has no building entry, nothing happens. int.Parse throws if that last part
    /// isn't a number.
    /// </summary>
    void JudgeIfJump(XmlMissionInterface value)
    {
        int userLevel = GlobalModel.GetUser().level;
        XmlBuild build = ModelManager.GetModel<CityModel>().GetXmlByName(value.modules_name);
        if (build != null)
        {
            string[] openValue = value.open_point.Split('_');
            int openPoint = int.Parse(openValue[openValue.Length - 1]);
            if (userLevel >= build.open_point && userLevel >= openPoint)
            {
                JumpToModule(value.modules_name, value.page);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage("sevenday_disopen"));
            }
        }
    }

    void JumpToModule(string module, int page)
    {
        // This window is closed before the target module is shown with the requested page.
        OnClose();
        Show(module, page);
    }

    #region Model Call back
    void DisplayView(object data)
    {
        SevenDayListValue value = data as SevenDayListValue;
        // A reward time of 0 closes the window with an alert before any list is touched.
        if (value.rewardTime == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("sevenday_openfail"));
            OnClose();
            return;
        }
        ListSevenTaskValue[] taskListValue = value.info;
        // This is called before FirstOpenView clears mIsFirstOpen, so the first reply forces a
        // server request and later replies can use the model's cache.
        mModel.GetRedPoint(mIsFirstOpen);
        // FirstOpenView must run before SetRewardView, because SetRewardView reads mRemainTime,
        // which is created there.
        FirstOpenView(value);
        SetRewardView(taskListValue);
    }

    void FirstOpenView(SevenDayListValue data)
    {
        if (!mIsFirstOpen)
        {
            return;
        }
        mIsFirstOpen = false;
        mDayListData = data;
        CalculateTime(data);
    }

    #region Time Calculate
    /// <summary>
    /// Builds both counters from the server values and schedules the first tick one second later
    /// with Unity's Invoke.
    /// </summary>
    void CalculateTime(SevenDayListValue data)
    {
        mRemainTime = TimeValue.CalculateTime(data.remainingTime);
        mRewardTime = TimeValue.CalculateTime(data.rewardTime);
        Invoke("StartCountdown", 1);
    }

    /// <summary>
    /// Each tick lowers both counters, refreshes the labels and reschedules itself. When the reward
    /// time reaches zero, an alert is shown and the window closes.
    /// </summary>
    void StartCountdown()
    {
        mRemainTime--;
        mRewardTime--;
        SetTimeText();
        if (mRewardTime.IsEqualZero())
        {
            LabelAlert.Show(XmlModel.GetLanguage("sevenday_openfail"));
            OnClose();
        }
        Invoke("StartCountdown", 1);
    }

    void SetTimeText()
    {
        // When the activity counter reaches zero, its label turns red and shows a closed text,
        // while the reward counter keeps counting.
        if (mRemainTime.IsEqualZero())
        {
            mLbRemainTime.color = ColorConfig.Red;
            mLbRemainTime.text = XmlModel.GetLanguage("sevenday_activityclose");
        }
        else
        {
            mLbRemainTime.text = mRemainTime.ToString();
        }
        mLbRewardTime.text = mRewardTime.ToString();
    }
    #endregion

    /// <summary>
    /// With a day count from 0 to 7, this builds exactly 7 buttons. Days 1 to that count are
    /// enabled, carry the selected flag for INDEX and get a red point if any page of that day is
    /// true in redData; the rest up to 7 are added disabled. Example: a day count of 3 gives days
    /// 1–3 enabled and 4–7 disabled. A count above 7 stops the first loop at 7 and adds nothing in
    /// the second.
    /// </summary>
    void SetDayList(SevenDayListValue data, Dictionary<int, Dictionary<int, bool>> redData)
    {
        //设置day列表按钮
        int openDay = data.days;
        ListCollection source = new ListCollection();
        for (int i = 1; i <= openDay && i <= DAY; i++)
        {
            DayBtnValue value = new DayBtnValue(i, -1);
            if (UISevenDayItemRender.INDEX == i)
            {
                value.isSelect = true;
            }
            if (redData != null && redData.ContainsKey(i))
            {
                foreach (KeyValuePair<int, bool> kv in redData[i])
                {
                    if (kv.Value)
                    {
                        value.isRedPoint = true;
                        break;
                    }
                }
            }
            source.Add(value);
        }
        for (int i = openDay + 1; i <= DAY; i++)
        {
            DayBtnValue value = new DayBtnValue(i, -1);
            value.isEnable = false;
            source.Add(value);
        }
        mDayList.DataProvider = source;
        if (mIsFirstDayAction)
        {
            mIsFirstDayAction = false;
            mDayList.InvalidAnimateNow();
        }
    }

    /// <summary>
    /// Builds three page buttons; a page gets a red point only when redData has a true entry for
    /// the current day and that page.
    /// </summary>
    void SetPageList(Dictionary<int, Dictionary<int, bool>> redData)
    {
        //设置page列表按钮
        ListCollection source = new ListCollection();
        for (int i = 1; i <= PAGE; i++)
        {
            DayBtnValue value = new DayBtnValue(-1, i);
            if (UISevenDayItemRender.PAGE == i)
            {
                value.isSelect = true;
            }
            if (redData != null && redData.ContainsKey(UISevenDayItemRender.INDEX)
               && redData[UISevenDayItemRender.INDEX].ContainsKey(i)
               && redData[UISevenDayItemRender.INDEX][i])
            {
                value.isRedPoint = true;
            }
            source.Add(value);
        }
        mPageList.DataProvider = source;
        if (mIsFirstPageAction)
        {
            mIsFirstPageAction = false;
            mPageList.InvalidAnimateNow();
        }
    }

    /// <summary>
    /// Each config row for the current day and page becomes a RewardValue, and the server's num and
    /// finish are copied from the entry whose id matches. Rows with no server entry keep the
    /// constructor values. int.Parse throws on a non-numeric server id.
    /// </summary>
    void SetRewardView(ListSevenTaskValue[] taskValue)
    {
        //设置奖励列表
        ListCollection source = new ListCollection();
        // Only config rows for the current day and page are shown. Server entries are matched by
        // id against xmlTask.id; xmlTask.ratio is the task's goal.
        foreach (XmlSevenTasks xmlTask in mXmlSevenTasks)
        {
            if (UISevenDayItemRender.INDEX != xmlTask.open_day
                || UISevenDayItemRender.PAGE != xmlTask.task_page)
            {
                continue;
            }
            //创建一条任务目标(奖励)记录
            RewardValue reward = new RewardValue(xmlTask, true);
            // After the activity counter reaches zero, the rewards are still listed but built
            // disabled.
            if (mRemainTime.IsEqualZero())
            {
                reward.isEnable = false;
            }

            foreach (ListSevenTaskValue listValue in taskValue)
            {
                //给任务目标(奖励)设置
                if (int.Parse(listValue.id) == xmlTask.id)
                {
                    reward.ratio = listValue.num;
                    reward.finish = listValue.finish;
                    break;
                }
            }
            source.Add(reward);
        }
        mRewardList.DataProvider = source;
    }

    /// <summary>
    /// The model sends no payload, so the claimed row is found from the renderer's static TASK_ID
    /// and the current day and page. It is marked finished with 2, the model's Got value. A popup
    /// shows the '|'-separated rewards, the crystal count is updated, and red points are requested
    /// again, usually from the model's updated cache.
    /// </summary>
    void GetRewardSuccess(object obj)
    {
        foreach (RewardValue value in mRewardList.DataProvider)
        {
            if (value.xml.id == UISevenDayRewardItemRender.TASK_ID && value.xml.open_day == UISevenDayItemRender.INDEX && value.xml.task_page == UISevenDayItemRender.PAGE)
            {
                value.finish = 2;
                mRewardList.DataProvider.UpdateItem(value);
                RewardPopup.Show(value.xml.reward.Split('|'), XmlModel.GetLanguage("com_getreward"), true, null, false, true);
                TavernHolyWaterController.UpdataCrystalNum(value.xml.reward);
                mModel.GetRedPoint();
                return;
            }
        }
    }

    /// <summary>
    /// Rebuilds both button lists, using the stored first payload for the day count, because
    /// red-point replies carry no day count.
    /// </summary>
    void GetRedPoint(object obj)
    {
        Dictionary<int, Dictionary<int, bool>> redData = obj as Dictionary<int, Dictionary<int, bool>>;
        SetDayList(mDayListData, redData);
        SetPageList(redData);
    }
    #endregion

}
