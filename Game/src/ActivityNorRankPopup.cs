/*
 * Builds a popup that lists ranking tiers. Start loads the table named "XmlEliteActivityRank" plus
 * Index and keeps only the XmlEliteActivityRank records. It sorts them by id, writes each record's
 * rank text, fills the labels and hands the records to mRankList. Show assigns Index right after
 * instantiating the prefab, and Unity runs Start later rather than during Instantiate, so Start
 * sees the index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ActivityNorRankPopup : Popup
{
    [SerializeField]
    [Tooltip("活动类型列表")]
    UIListContent mRankList;
    int Index;


    protected override void Start()
    {
        ArrayList rankList = XmlModel.GetAll("XmlEliteActivityRank" + Index);
        List<XmlEliteActivityRank> rankTemp = new List<XmlEliteActivityRank>();
        foreach (var item in rankList)
        {
            if (item is XmlEliteActivityRank)
            {
                rankTemp.Add(item as XmlEliteActivityRank);
            }
        }
        // Ascending order is required because each tier's lower bound is taken from the previous
        // entry's id.
        rankTemp.Sort((left, right) =>
           {
               return left.id.CompareTo(right.id);
           }
        );
        for (int i = 0; i < rankTemp.Count; i++)
        {
            if (0 == i)
            {
                // The first tier starts at position 1: id 1 shows the single position 1, while id
                // 3 shows the range 1 to 3.
                if (rankTemp[i].id - 1 == 0)
                {
                    rankTemp[i].rank = FormatRankString(rankTemp[i].id);
                }
                else
                {
                    rankTemp[i].rank = FormatRankString(1, rankTemp[i].id);
                }
            }
            else
            {
                // Later tiers start one past the previous id: ids 3 then 4 give the single
                // position 4, and ids 4 then 10 give the range 5 to 10.
                if (rankTemp[i].id - rankTemp[i - 1].id == 1)
                {
                    rankTemp[i].rank = FormatRankString(rankTemp[i].id);
                }
                else
                {
                    rankTemp[i].rank = FormatRankString(rankTemp[i - 1].id + 1, rankTemp[i].id);
                }
            }
        }
        UILabel labTitle = UnityHelper.GetLabel(this.transform, "lbTitle");
        labTitle.text = XmlModel.GetLanguage("activity_normal_rank_title");
        UILabel labTips = UnityHelper.GetLabel(this.transform, "lbTips");
        labTips.text = XmlModel.GetLanguage("activity_normal_rank_tips");
        UILabel labRewardTitle = UnityHelper.GetLabel(this.transform, "lbRewardTitle");
        labRewardTitle.text = XmlModel.GetLanguage("activity_normal_rank_reward");
        UIButton btnClose = UnityHelper.GetButton(this.transform, "btnClose");
        EventDelegate.Add(btnClose.onClick, new EventDelegate.Callback(OnClose));

        mRankList.DataProvider = new ListCollection();
        mRankList.ItemRenderer = AssetManager.LoadAtModule("item/ActivityNorRankItemRenderer", "Activity");
        foreach (var item in rankTemp)
        {
            mRankList.DataProvider.Add(item);
        }
        // childrenCount is set to match the number of records just added.
        mRankList.childrenCount = mRankList.DataProvider.Count;
        base.Start();

    }
    /// <summary>
    /// An end of int.MinValue, the default, means a single position. Any other end is formatted
    /// together with start through "activity_time_string", and that text then fills
    /// "activity_normal_rank_pos".
    /// </summary>
    string FormatRankString(int start, int end = int.MinValue)
    {
        string result = XmlModel.GetLanguage("activity_normal_rank_pos");
        if (int.MinValue != end)
        {
            return string.Format(result, string.Format(XmlModel.GetLanguage("activity_time_string"), start, end));
        }
        else
        {
            return string.Format(result, start);
        }
    }

    protected override void OnClose()
    {
        AudioManager.PlayCloseSound();
        base.OnClose();
    }
    static public void Show(int index)
    {
        GameObject prefab = AssetManager.LoadAtModule("view/ActivityNorRankPopup", "Activity");
        GameObject popup = (GameObject)GameObject.Instantiate(prefab);
        PopupManager.AddPopup(popup, true, true);
        popup.GetComponent<ActivityNorRankPopup>().Index = index;
    }
}
