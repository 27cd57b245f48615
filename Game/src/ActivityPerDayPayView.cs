/*
 * Shows the per-day pay rewards together with a refresh countdown. The open reply wraps each award
 * in a PayAccActivityListData carrying the shared gold value, then starts the countdown.
 * SetCounter computes the remaining time from the server clock, and Counter takes off one second
 * per delayed call and hands back to SetCounter at zero. Both cancel pending calls before
 * scheduling, so only one chain runs. A claim remembers the clicked entry, which the reward reply
 * marks as claimed (has = 2) and displays.
 */
using System;
using UnityEngine;

public class ActivityPerDayPayView : ActivityCommonView
{
    PayAccActivityListData mCurGetValue;

    TimeValue mCountTime = null;

    [Tooltip("刷新时间标签")]
    [SerializeField]
    UILabel mLbRefresh;

    protected override void Start()
    {
        mCountTime = new TimeValue();
        base.Start();
        mList.ItemRenderer = LoadItem("ActivityCommonItemRenderer");
        mModel.AddObserver("OpenPerDayPay", OpenAccPayCallBack);
        mModel.AddObserver("GetPerDayPayReward", GetAwardCallBack);

        mModel.OpenAccPerDayPayView();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("OpenPerDayPay", OpenAccPayCallBack);
            mModel.RemoveObserver("GetPerDayPayReward", GetAwardCallBack);
        }

        // Both delayed calls are cancelled so neither fires after the view is destroyed.
        UpdateManager.GetInstance().RemoveDelayCall(Counter);
        UpdateManager.GetInstance().RemoveDelayCall(SetCounter);
    }
    void OpenAccPayCallBack(object data)
    {
        mListCollection = new ListCollection();
        PayAccActivityListValue value = data as PayAccActivityListValue;
        if (value.award != null)
        {
            for (int i = 0; i < value.award.Length; i++)
            {
                PayAccActivityListData temp = new PayAccActivityListData();
                temp.value = value.award[i];
                temp.activityNum = 1;
                temp.gold = value.gold;
                mListCollection.Add(temp);
            }
            mList.childrenCount = mListCollection.Count;
            mList.DataProvider = mListCollection;
        }
        mLbTips.text = value.time_str;
        SetCounter();
    }

    protected override void OnClickButton(string type, object data)
    {
        PayAccActivityListData value = data as PayAccActivityListData;
        // The claim request identifies the entry by its gold value; the entry is kept for the
        // reply.
        mModel.GetAccPerDayPayReward(value.value.gold);
        mCurGetValue = value;

    }
    void GetAwardCallBack(object data)
    {
        if (mCurGetValue != null)
        {
            mCurGetValue.value.has = 2;
            mListCollection.UpdateItem(mCurGetValue);
            RewardPopup.Show(mCurGetValue.value.reward, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
            TavernHolyWaterController.UpdataCrystalNum(mCurGetValue.value.reward);
        }
    }

    void SetCounter()
    {
        DateTime time = TimeHelper.GetServerTime();
        // Each field is the TimeValue.HOUR, MINUTE or SECOND constant minus the current server
        // hour, minute or second, minus one more.
        mCountTime.SetTime(TimeValue.HOUR - time.Hour - 1, TimeValue.MINUTE - time.Minute - 1, TimeValue.SECOND - time.Second - 1);
        mLbRefresh.text = string.Format(XmlModel.GetLanguage("activity_refresh_time"), mCountTime);
        UpdateManager.GetInstance().RemoveDelayCall(Counter);
        UpdateManager.GetInstance().RemoveDelayCall(SetCounter);
        if (!mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().DelayCall(Counter, 1f);

        }
        else
        {
            // If the result is exactly zero, it is computed again one second later, once the
            // server clock has moved past the zero point.
            UpdateManager.GetInstance().DelayCall(SetCounter, 1f);
        }
    }
    void Counter()
    {
        mCountTime--;
        mLbRefresh.text = string.Format(XmlModel.GetLanguage("activity_refresh_time"), mCountTime);
        if (!mCountTime.IsEqualZero())
        {
            // Each tick schedules the next one a second later until the count reaches zero.
            UpdateManager.GetInstance().DelayCall(Counter, 1f);

        }
        else
        {
            SetCounter();
        }
    }
}
