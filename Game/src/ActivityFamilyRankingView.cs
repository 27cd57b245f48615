/*
 * Ranking tab. Start sets the static labels, switches the list to the family-ranking item
 * renderer, registers a one-time observer and requests the ranking for this tab's id. UpdateData
 * rebuilds the list from the reply's '|'-separated text.
 */
using System;
using UnityEngine;

public class ActivityFamilyRankingView : ActivityCommonView
{
    public ActTabData tabData;
    private UILabel LblRanking;
    private UILabel LblFamilyRewadr;
    private UILabel LblPersonalRewadr;

    protected override void Start()
    {
        base.Start();
		tabData = mTabData as ActTabData;
        LblRanking = UnityHelper.GetLabel(transform, "Ranking");
        LblRanking.text = XmlModel.GetLanguage("activity_ranking");
        mList.ItemRenderer = LoadItem("ActivityFamilyRankingItemRenderer");
        // Cleared until the ranking reply arrives.
        mList.DataProvider = null;

        LblFamilyRewadr = UnityHelper.GetLabel(transform, "LabelFamilyReward");
        LblFamilyRewadr.text = XmlModel.GetLanguage("activity_family_reward");

        LblPersonalRewadr = UnityHelper.GetLabel(transform, "LabelPersonalReward");
        LblPersonalRewadr.text = XmlModel.GetLanguage("activity_personal_reward");
		mModel.AddOnceObserver("GetRanking", UpdateData);
        mModel.RequestGetRanking(tabData.id);
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // Removes the one-time observer by name only.
            mModel.RemoveOnceObserver("GetRanking");
        }
    }

    private void UpdateData(object data)
    {
        mListCollection = new ListCollection();
        PresultActiveDescValue value = data as PresultActiveDescValue;
        // The server's open time comes first, then the tab's own description on a new line.
        mLbTips.text = value.open_time + "\n" + tabData.desc;
        string[] str = value.activedesc.Split('|');
        for (int i = 0; i < str.Length; i++)
        {
            // Each part gets a 1-based rank suffix. For example, "a|b" becomes "a_1" and "b_2".
            mListCollection.Add(str[i] + "_" + (i + 1));
        }
        mList.DataProvider = mListCollection;
        mList.InvalidAnimateNow();
    }
}
