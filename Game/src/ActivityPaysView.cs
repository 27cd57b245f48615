/*
 * Shows a list of daily and cumulative pay rewards. Start requests the data. OpenViewCallBack
 * builds a fresh collection with one DayAccPayRewardDayData entry for today's pay followed by
 * every cumulative award, then scrolls to the first claimable entry. OnClickButton sends a claim
 * and records its kind in types along with the item. GetRewardCallBack marks that item claimed
 * with value 2, refreshes it, shows the reward and resets types to 0. Only one pending claim is
 * tracked, so a second click before the reply replaces the first.
 */
using UnityEngine;

public class ActivityPaysView : ActivityCommonView
{

    PayDayAccActivityListValue mValue;
    int types = 0;
    DayAccPayRewardDayData mValue1;
    DayAccPayRewardAccDayValue mValue2;

    protected override void Start()
    {
        base.Start();
        mList.ItemRenderer = LoadItem("ActivityCommonItemRenderer");

        mModel.AddObserver("OpenEveryDayView", OpenViewCallBack);
        mModel.AddObserver("DayPayBack", GetRewardCallBack);
        mModel.RequestOpenDayPay();
    }
    protected override void OnDestroy()
    {
        if (mModel != null) 
        {
            mModel.RemoveObserver("OpenEveryDayView",OpenViewCallBack);
            mModel.RemoveObserver("DayPayBack",GetRewardCallBack);
        }
    }
    void GetListFlag()
    {
        // Scans in list order and scrolls to the first entry whose can_get or has flag equals 1.
        // If no entry qualifies, the list stays where it is.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            if (mListCollection[i] is DayAccPayRewardDayValue)
            {
                DayAccPayRewardDayValue value1 = mListCollection[i] as DayAccPayRewardDayValue;
                if (value1.can_get == 1)
                {
                    SetListPos(mListCollection, i);
                    return;
                }
            }
            else if (mListCollection[i] is DayAccPayRewardAccDayValue)
            {
                DayAccPayRewardAccDayValue value2 = mListCollection[i] as DayAccPayRewardAccDayValue;
                if (value2.has == 1)
                {
                    SetListPos(mListCollection, i);
                    return;
                }
            }
        }
    }
    protected void SetListPos(ListCollection listCollection, int index)
    {
        // Example with itemSize 100, 6 items and a panel 350 high: index 1 leaves 500 below, more
        // than 350, so it scrolls 100. Index 4 leaves only 200, so it scrolls to 600 - 350 = 250,
        // the end of the content.
        int max = mList.itemSize * listCollection.Count;
        int pos = 0;
        if (max - mList.itemSize * index > mScrollPanel.height)
        {
            pos = (int)(mList.itemSize * index);
        }
        else
        {
            pos = max - (int)mScrollPanel.height;
        }
        SpringPanel.Begin(mScrollPanel.gameObject,
            new Vector3(mScrollPanel.transform.localPosition.x, mScrollPanel.transform.localPosition.y + pos, 0),
            8);
    }
    void OpenViewCallBack(object data)
    {
        mListCollection = new ListCollection();
        mValue = data as PayDayAccActivityListValue;
        mLbTips.text = mValue.time_str;
        DayAccPayRewardDayData temp=new DayAccPayRewardDayData();
        temp.gold=mValue.gold;
        temp.value=mValue.day_pay;
        mListCollection.Add(temp);
        for (int i = 0; i < mValue.award.Length; i++)
        {
            mListCollection.Add(mValue.award[i]);
        }
        mList.DataProvider=mListCollection;
        GetListFlag();
    }
    protected override void OnClickButton(string type, object data)
    {
        if (data is DayAccPayRewardDayData)
        {
            // The daily entry claims with day -1 and kind 1, while cumulative entries pass their
            // own day and kind 2.
            mModel.GetDayPayAward(-1, 1);
            types = 1;
            mValue1 = data as DayAccPayRewardDayData;
        }
        else if (data is DayAccPayRewardAccDayValue)
        {
            DayAccPayRewardAccDayValue value2 = data as DayAccPayRewardAccDayValue;
            mModel.GetDayPayAward(value2.day, 2);
            types = 2;
            mValue2 = value2;
        }

    }
    void GetRewardCallBack(object data)
    {
        if (types == 1)
        {
            mValue1.value.can_get = 2;
            mListCollection.UpdateItem(mValue1);
            RewardPopup.Show(mValue1.value.award, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
            TavernHolyWaterController.UpdataCrystalNum(mValue1.value.award);
        }
        else if (types == 2)
        {
            mValue2.has = 2;
            mListCollection.UpdateItem(mValue2);
            RewardPopup.Show(mValue2.award, XmlModel.GetLanguage("com_getreward"), true, null, false, true);
            TavernHolyWaterController.UpdataCrystalNum(mValue2.award);
        }
        // Clearing types makes a reply that arrives with no pending click do nothing.
        types = 0;
    }
}
