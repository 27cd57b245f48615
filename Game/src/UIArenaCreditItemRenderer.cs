/*
 * Renders one credit reward row from an XmlFighterReward: the ranking text plus two amounts parsed
 * from its award string, with a diamond or gold icon.
 */
using System;
using UnityEngine;

public class UIArenaCreditItemRenderer : UIItemRenderer
{
    private UILabel mLblItemRewardInfo1;
    private UISprite mSprItemRewardInfo1;
    private UILabel mLblItemRewardInfo2;
    private UILabel mLblItemRanking;

    protected override void Start()
    {
        mLblItemRewardInfo1 = UnityHelper.GetLabel(transform, "Label1");
        mSprItemRewardInfo1 = UnityHelper.GetSprite(mLblItemRewardInfo1, "Sprite");
        mLblItemRewardInfo2 = UnityHelper.GetLabel(transform, "Label2");
        mLblItemRanking = UnityHelper.GetLabel(transform, "LabelRanking");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            XmlFighterReward value = mData as XmlFighterReward;
            mLblItemRanking.text = string.Format(XmlModel.GetLanguage("arena_credit_item_ranking"), value.ranking.ToString());
            // award holds at least two '|'-separated segments, each with at least three '_'
            // fields. From "1_0_50|2_0_3000", Label1 shows "50", Label2 shows "3000", and a first
            // field of "1" picks the diamond sprite; anything else picks gold.
            string[] flag = value.award.Split('|');
            mLblItemRewardInfo1.text = flag[0].Split('_')[2];
            mLblItemRewardInfo2.text = flag[1].Split('_')[2];
            mSprItemRewardInfo1.spriteName = flag[0].Split('_')[0].Equals("1") ? "diamond" : "gold";
        }
    }
}
