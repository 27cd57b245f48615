/*
 * Shows one boss award tier: its grade text, a nested list of award entries that uses the
 * WorldBoss module's item renderer, and a background tint that alternates with award_id.
 */
using System;
using UnityEngine;

public class UIFamilyBossAwardItemRenderer : UIItemRenderer
{
    private UILabel mLblTime;

    private UILabel mLblAwardTitle;

    private UISprite mSprBack;

    private UIListContent mList;

    protected override void Start()
    {
        mLblTime = UnityHelper.GetLabel(transform, "Time");
        mLblAwardTitle = UnityHelper.GetLabel(transform, "RewardTitle");
        mLblAwardTitle.text = XmlModel.GetLanguage("family_taskAward");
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
            var xmlFamilyBossAward = mData as XmlFamilyBossAward;
            // award_grade is shown as the tier's label.
            mLblTime.text = xmlFamilyBossAward.award_grade;
            // Splits award_1 on '|', and each part becomes one raw string entry for the nested
            // renderer.
            string[] array = xmlFamilyBossAward.award_1.Split('|');
            mList.DataProvider = new ListCollection();
            for (var i = 0; i < array.Length; i++)
            {
                // Each commit starts from a fresh collection, so a reused row shows only the
                // entries of its current award tier.
                mList.DataProvider.Add(array[i]);
            }

            UnityEngine.Color color2 = new Color(0.7607843f, 0.70980394f, 0.627451f, 1f);
            UnityEngine.Color color3 = new Color(0.80784315f, 0.7607843f, 0.654902f, 1f);
            // An odd award_id takes the first tint and an even one the second, which gives
            // alternating row shading.
            mSprBack.color = xmlFamilyBossAward.award_id % 2 != 0 ? color2 : color3;
        }
    }
}
