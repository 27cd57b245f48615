/*
 * Shows a ranking activity's reward tiers. Start sets the labels, clears the list, registers a
 * one-time "GetRanking" observer and requests the ranking for the tab's id. UpdateData shows the
 * open time with the description, then splits activedesc on '|' and adds each piece with "_" and
 * its 1-based position, so "a|b" becomes "a_1" and "b_2".
 */
using System;
using UnityEngine;

public class ActivityRankingView : ActivityCommonView
{
    public ActTabData tabData;
    
    UILabel LblRanking;
    UILabel LblReward;

    protected override void Start()
    {
        base.Start();
        tabData = mTabData as ActTabData;
        LblRanking = UnityHelper.GetLabel(transform, "Ranking");
        LblRanking.text = XmlModel.GetLanguage("activity_ranking");
        LblReward = UnityHelper.GetLabel(transform, "Reward");
        LblReward.text = XmlModel.GetLanguage("activity_reward");
        mList.ItemRenderer = LoadItem("ActivityRankingItemRenderer");
        mList.DataProvider = null;
        mModel.AddOnceObserver("GetRanking", UpdateData);
        mModel.RequestGetRanking(tabData.id);
    }

    protected override void OnDestroy() 
    {
        if (mModel != null) 
        {
            // Drops the one-time observer so a reply arriving after destruction does not reach
            // this view.
            mModel.RemoveOnceObserver("GetRanking");
        }
    }

    void UpdateData(object data)
    {
        mListCollection = new ListCollection();
        PresultActiveDescValue value = data as PresultActiveDescValue;
        mLbTips.text = value.open_time + "\n" + tabData.desc;
        string[] str = value.activedesc.Split('|');
        for (int i = 0; i < str.Length; i++)
        {
            mListCollection.Add(str[i] + "_" + ( i + 1));
        }
        mList.DataProvider = mListCollection;
        mList.InvalidAnimateNow(1);
    }

}
