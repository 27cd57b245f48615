/*
 * Fills one row of a ranking list from a RankBattleTeamListValue: the rank number, a rank sprite
 * for the top three, the name, an optional three-part icon, and reward amounts and icons. Those
 * rewards come from the XmlContest entry keyed by the rank. Start caches the child widgets by path
 * and sets the fixed title texts before base.Start, and CommitData relies on those cached
 * references. Each reward entry is split on underscores: field 0 is a type code that ResourcesIcon
 * turns into a sprite name, and field 2 is the amount text.
 */
using UnityEngine;
using System;

public class UIGloryNumberOneRankingItemRender : UIItemRenderer
{
    /// <summary>
    /// mLblRanking
    /// </summary>
    private UILabel mLblRanking;

    /// <summary>
    /// mSprRanking
    /// </summary>
    private UISprite mSprRanking;

    /// <summary>
    /// mLblName
    /// </summary>
    private UILabel mLblName;

    /// <summary>
    /// Icon
    /// </summary>
    private GameObject Icon;

    /// <summary>
    /// mSprIcon1
    /// </summary>
    private UISprite mSprIcon1;

    /// <summary>
    /// mSprIcon2
    /// </summary>
    private UISprite mSprIcon2;

    /// <summary>
    /// mSprIcon3
    /// </summary>
    private UISprite mSprIcon3;

    /// <summary>
    /// mLblReward
    /// </summary>
    private UILabel mLblReward;

    /// <summary>
    /// mLblRewardNum
    /// </summary>
    private UILabel[] mLblRewardNum;

    /// <summary>
    /// mSprResourcesReward
    /// </summary>
    private UISprite[] mSprResourcesReward;

    /// <summary>
    /// mLblAdditonal
    /// </summary>
    private UILabel mLblAdditonal;

    /// <summary>
    /// mObjAdditonalReward
    /// </summary>
    private GameObject mObjAdditonalReward;

    /// <summary>
    /// mLblAdditonalNum
    /// </summary>
    private UILabel mLblAdditonalNum;

    /// <summary>
    /// mSprAdditonalResourcesReward
    /// </summary>
    private UISprite mSprAdditonalResourcesReward;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected override void Start()
    {
        mLblRanking = UnityHelper.GetLabel(this.transform, "LblRanking");
        mSprRanking = UnityHelper.GetSprite(this.transform, "SprRanking");
        mLblName = UnityHelper.GetLabel(this.transform, "LblName");
        Icon = UnityHelper.GetObject(this.transform, "Icon");
        mSprIcon1 = UnityHelper.GetSprite(Icon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(Icon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(Icon, "Icon3");
        mLblReward = UnityHelper.GetLabel(this.transform, "First/Title");
        mLblReward.text = XmlModel.GetLanguage("glory_reward");
        mLblRewardNum = new UILabel[2];
        mLblRewardNum[0] = UnityHelper.GetLabel(this.transform, "First/Num1");
        mLblRewardNum[1] = UnityHelper.GetLabel(this.transform, "First/Num2");
        mSprResourcesReward = new UISprite[2];
        mSprResourcesReward[0] = UnityHelper.GetSprite(this.transform, "First/Icon1");
        mSprResourcesReward[1] = UnityHelper.GetSprite(this.transform, "First/Icon2");
        mLblAdditonal = UnityHelper.GetLabel(this.transform, "Second/Title");
        mLblAdditonal.text = XmlModel.GetLanguage("glory_additonal");
        mLblAdditonalNum = UnityHelper.GetLabel(this.transform, "Second/Num");
        mSprAdditonalResourcesReward = UnityHelper.GetSprite(this.transform, "Second/Icon");
        mObjAdditonalReward = UnityHelper.GetObject(this.transform, "Second");
        base.Start();
    }

    /// <summary>
    /// Commit the data.
    /// </summary>
    protected override void CommitData()
    {
        // When mData is null, every widget keeps its current content. The 'as' cast expects a
        // RankBattleTeamListValue and gives null for any other type, so the next line would throw.
        if (mData != null)
        {
            RankBattleTeamListValue rankBattleTeamListValue = mData as RankBattleTeamListValue;
            mLblRanking.text = rankBattleTeamListValue.mRanking.ToString();
            // For ranks above 3, the rank sprite keeps whatever name it already had.
            if (rankBattleTeamListValue.mRanking <= 3)
            {
                mSprRanking.spriteName = "rank" + rankBattleTeamListValue.mRanking.ToString();
            }
           
            mLblName.text = rankBattleTeamListValue.family_name;
            // An empty id skips CreateIcon and leaves the Icon group's active state as it was.
            if (rankBattleTeamListValue.family_huId != string.Empty)
            {
                CreateIcon(rankBattleTeamListValue.family_huId);
            }
                
                // award_1 is a comma-separated list, and only its first entry is shown, in slot 0.
                // For example, an entry "3_x_500" sets that slot's text to "500" and its sprite to
                // "W". Slot 1 of both arrays is looked up in Start but never set here.
                XmlContest contest = XmlModel.Get<XmlContest>(rankBattleTeamListValue.mRanking);
                string[] reward = contest.award_1.Split(',');
                string[] rewardNum = reward[0].Split('_');
                mLblRewardNum[0].text = rewardNum[2];
                
                ResourcesIcon(mSprResourcesReward[0],rewardNum[0]);
                // award_2 holds a single underscore entry and is not split on commas. When it is
                // empty, the whole Second group is hidden.
                if (!contest.award_2.Equals(string.Empty))
                {
                rewardNum = contest.award_2.Split('_');
                mLblAdditonalNum.text = rewardNum[2];
                ResourcesIcon(mSprAdditonalResourcesReward,rewardNum[0]);
                mObjAdditonalReward.SetActive(true);
                }
                else
                {
                    mObjAdditonalReward.SetActive(false);
                }

        }

    }

    /// <summary>
    /// str needs at least three comma-separated parts, or the indexing below throws. Part n gets
    /// the prefix "n_" for IconN, so "a,b,c" gives the names "1_a", "2_b" and "3_c". This method
    /// only ever activates Icon.
    /// </summary>
    private void CreateIcon(string str)
    {
        Icon.gameObject.SetActive(true);
        string[] iconSpr = str.Split(',');
        mSprIcon1.spriteName = "1_"+iconSpr[0];
        mSprIcon2.spriteName = "2_" + iconSpr[1];
        mSprIcon3.spriteName = "3_" + iconSpr[2];

    }

    /// <summary>
    /// ResourcesIcon
    /// </summary>
    /// <param name="StrResourcesIcon">StrResourcesIcon.</param>
    private void ResourcesIcon(UISprite spr, string StrResourcesIcon)
    {
        // Codes "1" and "5" both map to "D". Any code not listed, such as "7", leaves the sprite
        // name unchanged.
        if (StrResourcesIcon.Equals("1"))
        {
            spr.spriteName = "D";
        }
        else if (StrResourcesIcon.Equals("2"))
        {
            spr.spriteName = "G";
        }
        else if (StrResourcesIcon.Equals("3"))
        {
            spr.spriteName = "W";
        }
        else if (StrResourcesIcon.Equals("4"))
        {
            spr.spriteName = "F";
        }
        else if (StrResourcesIcon.Equals("5"))
        {
            spr.spriteName = "D";
        }
        else if (StrResourcesIcon.Equals("6"))
        {
            spr.spriteName = "FR";
        }
        else if (StrResourcesIcon.Equals("9"))
        {
            spr.spriteName = "GX";
        }
        else if (StrResourcesIcon.Equals("10"))
        {
            spr.spriteName = "LJ";
        }
        else if (StrResourcesIcon.Equals("11"))
        {
            spr.spriteName = "ZJ";
        }
        else if (StrResourcesIcon.Equals("12"))
        {
            spr.spriteName = "HJ";
        }
        else if (StrResourcesIcon.Equals("13"))
        {
            spr.spriteName = "TZ";
        }
        else if (StrResourcesIcon.Equals("14"))
        {
            spr.spriteName = "YZ";
        }
        else if (StrResourcesIcon.Equals("15"))
        {
            spr.spriteName = "HZ";
        }
        else if (StrResourcesIcon.Equals("16"))
        {
            spr.spriteName = "E";
        }
        else if (StrResourcesIcon.Equals("17"))
        {
            spr.spriteName = "HE";
        }

        else if (StrResourcesIcon.Equals("18"))
        {
            spr.spriteName = "O";
        }
    }
}
