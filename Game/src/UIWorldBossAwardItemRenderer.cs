/*
 * Renders one rank bracket of the world boss rewards: it labels the rank range, shades every other
 * row, and fills a nested list with one entry per reward string, drawn by the renderer that Start
 * loads.
 */
using UnityEngine;
using System;

public class UIWorldBossAwardItemRenderer : UIItemRenderer
{
    private UILabel mLblRank;
    private UISprite mSprBack;
    private UIListContent mList;

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "Lbl_rank");
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
        mList = UnityHelper.Get<UIListContent>(transform, "ListAward/List");
        mList.ItemRenderer = AssetManager.LoadAtModule("WorldBossAwardItemItemRenderer", "WorldBoss");
        mList.DataProvider = new ListCollection();
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            WorldBossRewardItemValue value = mData as WorldBossRewardItemValue;

            string[] ranks = value.xml.award_id.Split('_');
            if (ranks.Length > 1)
            {
                mLblRank.text = ranks[0] + "-" + ranks[1];
            }
            else
            {
                // A single-value award_id is shown through the language format with one less, so
                // "51" is passed as 50.
                mLblRank.text = string.Format(XmlModel.GetLanguage("worldboss_overrank"),int.Parse(ranks[0])-1);
            }

            mSprBack.gameObject.SetActive(value.xml.id % 2 != 0 ? false : true);
            // award_ holds one reward list per level, indexed from level 1, and each list
            // separates its rewards with '|'.
            string[] str = value.xml.award_[value.level - 1].Split('|');
            mList.DataProvider.Clear();
 
            for(int i = 0; i < str.Length; i++)
            {
                mList.DataProvider.Add(str[i]);
            }
        }
    }
}
