/*
 * Shows one boss reward tier: a lock hint or damage requirement, a list of reward cells parsed
 * from table strings, and a progress bar of dealt damage against the tier's threshold. The type
 * field selects either the g_ fields or the p_ fields, and CommitData rebuilds the reward list
 * into one reused collection on every call.
 */
using System;
using UnityEngine;

public class UIFamilyBossRewardItemRenderer : UIItemRenderer
{
    private UILabel mLblDesc;

    private UIListContent mListContent;

    private UIProgressBar mProgressBar;

    private UILabel mLblProgress;

    private UILabel mLblStatus;

    private GameObject mGoUnlock;

    /// <summary>
    /// Created on the first commit and reused afterwards. It is cleared at each commit, so a reused
    /// row never keeps rewards from an earlier tier.
    /// </summary>
    private ListCollection mListCollection;

    protected override void Start()
    {
        mLblDesc = UnityHelper.GetLabel(transform, "Desc");
        mListContent = UnityHelper.Get<UIListContent>(transform, "ScrollView/ListContent");
        mListContent.ItemRenderer = AssetManager.LoadAtModule("FamilyBossRewardCellItemRender", "Family");
        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mLblProgress = UnityHelper.GetLabel(mProgressBar, "Label");
        mLblStatus = UnityHelper.GetLabel(transform, "Status");
        mGoUnlock = UnityHelper.GetObject(transform, "Unlock");
        base.Start();
    }

    private void Handler()
    {
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var familyBossRewardItemValue = mData as FamilyBossRewardItemValue;
            // The tier is locked while boss_lv is below open_lv, and the unlock overlay is shown.
            if (familyBossRewardItemValue.boss_lv < familyBossRewardItemValue.open_lv)
            {
                mLblDesc.text = string.Format(
                    XmlModel.GetLanguage("family_boss_reward_open_lv"),
                    familyBossRewardItemValue.open_lv
                );
                mGoUnlock.SetActive(value: true);
            }
            else
            {
                // Type 1 shows the p_damage requirement, and every other type shows the g_damage
                // requirement.
                mLblDesc.text = string.Format(
                    XmlModel.GetLanguage("family_boss_reward_desc"),
                    (familyBossRewardItemValue.type != 1)
                        ? StringHelper.FormatNumber(familyBossRewardItemValue.xml.g_damage)
                        : StringHelper.FormatNumber(familyBossRewardItemValue.xml.p_damage)
                );
                mGoUnlock.SetActive(value: false);
            }

            if (mListCollection == null)
            {
                mListCollection = new ListCollection();
            }

            mListCollection.Clear();
            string[] rewardGroups;
            if (familyBossRewardItemValue.type == 2)
            {
                string rewardText = string.Empty;
                // For type 2 the two reward strings are joined with '|' only when g_reward2 is not
                // empty, so an empty second string adds no empty group.
                rewardText = ((familyBossRewardItemValue.xml.g_reward2 != string.Empty)
                    ? familyBossRewardItemValue.xml.g_reward1 + "|" + familyBossRewardItemValue.xml.g_reward2
                    : familyBossRewardItemValue.xml.g_reward1);
                rewardGroups = rewardText.Split('|');
            }
            else
            {
                rewardGroups = familyBossRewardItemValue.xml.p_reward.Split('|');
            }

            // Groups are split by '|', rewards by ',' and fields by ':' in the order bid:id:num.
            // For example, "1:2001:5,1:2002:3" gives two cells. Any field that is not an int makes
            // int.Parse throw.
            for (var i = 0; i < rewardGroups.Length; i++)
            {
                string[] rewards = rewardGroups[i].Split(',');
                foreach (string reward in rewards)
                {
                    string[] parts = reward.Split(':');
                    var commonRewardValue = new CommonRewardValue();
                    commonRewardValue.bid = int.Parse(parts[0]);
                    commonRewardValue.id = int.Parse(parts[1]);
                    commonRewardValue.num = int.Parse(parts[2]);
                    mListCollection.Add(commonRewardValue);
                }
            }

            mListContent.DataProvider = mListCollection;
            // Type 2 measures g_damage against its threshold, and every other type measures
            // p_damage. For example, 250 of 1000 fills the bar to 0.25.
            if (familyBossRewardItemValue.type == 2)
            {
                mLblProgress.text = "(" + StringHelper.FormatNumber(familyBossRewardItemValue.g_damage) + "/" +
                                    StringHelper.FormatNumber(familyBossRewardItemValue.xml.g_damage) + ")";
                mProgressBar.value =
                    familyBossRewardItemValue.g_damage / (float) familyBossRewardItemValue.xml.g_damage;
            }
            else
            {
                mLblProgress.text = "(" + StringHelper.FormatNumber(familyBossRewardItemValue.p_damage) + "/" +
                                    StringHelper.FormatNumber(familyBossRewardItemValue.xml.p_damage) + ")";
                mProgressBar.value =
                    familyBossRewardItemValue.p_damage / (float) familyBossRewardItemValue.xml.p_damage;
            }
        }
    }
}
