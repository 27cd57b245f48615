/*
 * Shows a mission tab with a refresh countdown, a mission list and the rewards of the selected
 * mission. Subclasses can override the protected fields and LoadXmlData before Start runs. Start
 * finds the widgets by path, loads the mission table, registers observers whose names come from
 * ViewType, and requests data. DisplayView rebuilds the mission list from each response and
 * selects the first mission. A speed-up goes through TaskHandler, the global "FastClearCD" event
 * and CityModel, and a success triggers a fresh data request.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TaskInteriorView : TabView
{
    /// <summary>
    /// Defaults for interior missions. TaskFamilyView replaces all four before calling Start.
    /// </summary>
    protected ETaskType ViewType = ETaskType.Interior;
    /// <summary>
    /// Item whose count chooses the refresh mode in OnClickRefresh.
    /// </summary>
    protected int ITEM_ID = 12030316;
    protected int FAST_ITEM_TYPE = 4;
    protected string XML_REFRESH_TIPS = "task_interior_refresh";

    // Data
    private TaskModel mModel;

    private GlobalModel mGlobalModel;
    private CityModel mCityModel;

    /// <summary>
    /// Mission id last opened in the speed-up popup. It is 0 until a mission is opened.
    /// </summary>
    private int mLastFastTaskID;
    /// <summary>
    /// Mission whose reward was last requested. GetRewardCallBack shows its rewards.
    /// </summary>
    private XmlAdminMission mLastGetXml;

    // Xml
    protected Dictionary<int, XmlAdminMission> mDicXmlMission;

    private UIButton mBtnRefresh;
    private UILabel mLbTime;
    private TimeValue mCountTime;
    // Mission
    private UISprite mSprMission;
    private UIListContent mListMission;
    /// <summary>
    /// Designed height of the mission background with one row. It is captured before the height is
    /// first changed.
    /// </summary>
    private int MIS_HEIGHT;

    // Reward
    private UIListContent mListReward;

    protected override void Start()
    {
        base.Start();
        mBtnRefresh = UnityHelper.GetButton(transform, "RefreshInfo/btnRefresh");
        mLbTime = UnityHelper.GetLabel(transform, "RefreshInfo/lbTime");
        mSprMission = UnityHelper.GetSprite(transform, "MissionView/Completed");
        mListMission = UnityHelper.Get<UIListContent>(mSprMission, "ListContent");
        mListReward = UnityHelper.Get<UIListContent>(transform, "RewardView/Reward/RewardPanel/list");

        var lbMission = UnityHelper.GetLabel(mSprMission, "lbTitle");
        lbMission.text = XmlModel.GetLanguage("task_interior_list");
        var lbReward = UnityHelper.GetLabel(transform, "RewardView/lbTitle");
        lbReward.text = XmlModel.GetLanguage("task_reward_title");

        EventDelegate.Add(mBtnRefresh.onClick, OnClickRefresh);
        var Btn_sm = UnityHelper.GetButton(transform, "RefreshInfo/btnTips");
        EventDelegate.Add(Btn_sm.onClick, delegate()
        {
            LabelScrollPopup.Show(XmlModel.GetLanguage("task_interior_tips"), XmlModel.GetLanguage("com_shuoming"), null);
        });
        mCountTime = new TimeValue();
        // LoadXmlData is virtual, so TaskFamilyView can supply its own table here.
        LoadXmlData();
        MIS_HEIGHT = mSprMission.height;
        mSprMission.gameObject.SetActive(false);

        mListMission.DataProvider = new ListCollection();
        mListMission.ItemRenderer = LoadItemAtModule("TaskCounterItemRenderer", "Task");
        mListMission.eventHandler = TaskHandler;

        mListReward.DataProvider = new ListCollection();
        mListReward.ItemRenderer = LoadItemAtModule("TaskRewardItemRenderer", "Task");

        mModel = ModelManager.GetModel<TaskModel>();
        // Observers are registered before the request so that the response reaches DisplayView.
        mModel.AddObserver(TaskEventType.OPEN_TYPE(ViewType), DisplayView);
        mModel.AddObserver(TaskEventType.GET_REWARD_TYPE(ViewType), GetRewardCallBack);
        mModel.OpenInteriorTaskView(ViewType);

        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);


        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver(TaskEventType.GET_FAST_TYPE(ViewType), OnFastTaskSuccess);
    }

    /// <summary>
    /// Add throws if two missions share an id.
    /// </summary>
    protected virtual void LoadXmlData()
    {
        var xmlPan = XmlModel.GetAll<XmlAdminMission>();
        mDicXmlMission = new Dictionary<int, XmlAdminMission>();
        foreach (var v in xmlPan)
        {
            mDicXmlMission.Add(v.id, v);
        }
    }

    private void DisplayView(object obj)
    {
        var niZValue = obj as NeiZhengListValue;
        if (mTabData.eventHandler != null)
        {
            // When a reward can be collected, the count is hidden and only the flag shows. For
            // example, CheckRedNum 3 with IsCanGet gives num 0 and the flag set.
            int num = mModel.GetTaskCache(ViewType).CheckRedNum;
            bool flag = 0 != num || mModel.GetTaskCache(ViewType).IsCanGet;
            if (mModel.GetTaskCache(ViewType).IsCanGet)
                num = 0;
            mTabData.num = num;
            mTabData.isFlag = flag;
            mTabData.eventHandler("UPDATE_TABVIEW_DATA", mTabData);
        }

        mCountTime.SetTime(niZValue.count_time);
        // Removing the timer before re-adding it prevents duplicate handlers.
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
        if (!mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().AddTimerHandler(CounterRefresh, 1f, -1);
        }
        mLbTime.text = mCountTime.ToString();
        mListMission.DataProvider.Clear();
        if (niZValue.listData != null)
        {
            bool isHave = false;
            for (int i = 0; i < niZValue.listData.Length; i++)
            {
                // Each started or finished mission is swapped into index 0. With [A, B, C] where B
                // and C match, this gives [B, A, C] and then [C, A, B], so the last match ends up
                // first.
                if (niZValue.listData[i].isNotStart == false || niZValue.listData[i].isFinishTask)
                {
                    var temp = niZValue.listData[i];
                    niZValue.listData[i] = niZValue.listData[0];
                    niZValue.listData[0] = temp;
                    isHave = true;
                }
            }

            foreach (var v in niZValue.listData)
            {
                TaskInteriorValue iValue = new TaskInteriorValue();
                iValue.id = v.id;
                iValue.isQuickFinish = niZValue.isQuickFinish;
                // isHave applies to every row and marks whether any mission is already started or
                // finished.
                iValue.isStartOrFinish = isHave;
                iValue.data = v;
                iValue.xml = mDicXmlMission[v.id];
                iValue.isSelect = false;
                mListMission.DataProvider.Add(iValue);

                // 实时更新快速完成项的完成时间
                if (mLastFastTaskID == v.id)
                {
                    mGlobalModel.NotifyAnObserver("UpdateFastPopup", v.mtime);
                }
            }
        }
        else
        {
            // 置空倒计时
            mGlobalModel.NotifyAnObserver("UpdateFastPopup", 0);
        }

        // childrenCount only grows here, so it never drops when the list shrinks.
        if (mListMission.DataProvider.Count > mListMission.childrenCount)
        {
            mListMission.childrenCount = mListMission.DataProvider.Count;
        }

        bool isNull = (0 == mListMission.DataProvider.Count);
        mSprMission.gameObject.SetActive(!isNull);
        if (!isNull)
        {
            // One MIS_HEIGHT covers the first row, plus itemSize for each further row. For
            // example, 3 missions, itemSize 100 and MIS_HEIGHT 200 give 400.
            mSprMission.height = (mListMission.DataProvider.Count - 1) * mListMission.itemSize + MIS_HEIGHT;
        }


        if (!isNull)
        {
            // The first mission is marked selected and refreshed in the list, and its rewards fill
            // the reward panel.
            var mData = mListMission.DataProvider[0] as TaskInteriorValue;
            mData.isSelect = true;
            mListMission.DataProvider[0] = mData;
            mListMission.DataProvider.UpdateItem(mData);
            SetRewardView(mData.xml);
        }
        else
        {
            mListReward.DataProvider.Clear();
            mListReward.childrenCount = 0;
        }

        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenTask");
        }
    }

    private void OnClickRefresh()
    {
        // The confirmation popup calls back with the chosen option, and only option 1 sends the
        // refresh. The mode is 0 when the player owns ITEM_ID and 1 otherwise.
        TaskRefreshAlert.Show(
            ViewType,
            XmlModel.GetLanguage(XML_REFRESH_TIPS),
            XmlModel.GetLanguage("com_tips"),
            2, null, delegate(int select)
            {
                if (select == 1)
                {
                    mModel.RefreshInteriorTask(ViewType, mGlobalModel.GetItemCount(ITEM_ID) != 0 ? 0 : 1);
                }
            });
    }

    /// <summary>
    /// Handles events from the mission item renderers. The data type differs per event type.
    /// </summary>
    private void TaskHandler(string type, object data)
    {
        TaskInteriorValue interiorValue;
        switch (type)
        {
            case "OpenReward":
                SetRewardView(data as XmlAdminMission);
                break;
            case "StartInteriorTask":
                mModel.AcceptInteriorTask(ViewType, (int)data);
                break;
            case "OpenFastInterior":
                {
                    interiorValue = data as TaskInteriorValue;
                    // The id is stored so that OnFastClearCD and DisplayView know which mission
                    // the popup belongs to.
                    mLastFastTaskID = interiorValue.id;
                    FastPopup.Show(interiorValue.data.mtime, interiorValue.xml.name);
                }
                break;
            case "GetReward":
                {
                    mLastGetXml = data as XmlAdminMission;
                    mModel.GetInteriorTask(ViewType, mLastGetXml.id);
                }
                break;
        }
    }

    /// <summary>
    /// Refreshes the view, then picks the toast title by ViewType. Rewards are shown only if a
    /// reward request recorded its mission.
    /// </summary>
    private void GetRewardCallBack(object data)
    {
        DisplayView(data);
        var msg = string.Format(XmlModel.GetLanguage("task_get_tip"),
            XmlModel.GetLanguage(ViewType == ETaskType.Interior ? "task_interior_title" : "task_family_title"));
        TextAlert.Show(msg, ColorConfig.Green, 45);

        if (mLastGetXml != null)
        {
            RewardAnimationPopup.Show(mLastGetXml.Rewards);
            TavernHolyWaterController.UpdataCrystalNum(mLastGetXml.format_reward);
        }
        AudioManager.PlaySound("get_award");
    }

    private void OnFastClearCD(object obj)
    {
        SFastClearCD fastClearCD = (SFastClearCD)obj;

        // The same global event reaches every listening tab, so an inactive one does not send a
        // request.
        if (gameObject.activeInHierarchy)
        {
            mCityModel.RequestSpeedqueue(mLastFastTaskID, FAST_ITEM_TYPE, fastClearCD.itemID, fastClearCD.number, fastClearCD.buyFlag);
        }
    }

    // 只用于快速完成阵营任务
    private void OnFastTaskSuccess(object obj)
    {
        mModel.OpenInteriorTaskView(ViewType);
    }


    /// <summary>
    /// At zero the timer removes itself and requests the new mission set.
    /// </summary>
    private void CounterRefresh()
    {
        mCountTime--;
        mLbTime.text = mCountTime.ToString();
        if (mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
            mModel.OpenInteriorTaskView(ViewType);
        }
    }

    /// <summary>
    /// Replaces the reward list with the given mission's rewards. childrenCount matches the reward
    /// count exactly.
    /// </summary>
    private void SetRewardView(XmlAdminMission data)
    {
        mListReward.DataProvider.Clear();
        var array = data.Rewards;
        mListReward.childrenCount = array.Length;
        for (int i = 0; i < array.Length; i++)
        {
            mListReward.DataProvider.Add(array[i]);
        }
    }

    /// <summary>
    /// The null checks cover Start never running, as in TaskFamilyView without a family.
    /// </summary>
    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver(TaskEventType.OPEN_TYPE(ViewType), DisplayView);
            mModel.RemoveObserver(TaskEventType.GET_REWARD_TYPE(ViewType), GetRewardCallBack);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }

        if (mCityModel != null)
        {
            mCityModel.RemoveObserver(TaskEventType.GET_FAST_TYPE(ViewType), OnFastTaskSuccess);
        }
        UpdateManager.GetInstance().RemoveTimerHandler(CounterRefresh);
    }
}
