/*
 * Displays the top entry of the number-one ranking. It shows the rank, bracketed name and
 * three-part emblem, plus the family owner and member counts. Reward amounts and icons come from
 * the XmlContest entry for that rank. Data is an untyped object that CommitData casts to
 * RankBattleTeamListValue; GloryController sets it and calls InvalidNow. ResourcesIcon turns a
 * reward type code into a sprite name.
 */
using System;
using UnityEngine;

public class GloryNumberOneFirstView : UIAutoCommitBehaviour
{
    /// <summary>
    /// Held as object. CommitData casts it with "as", so a value of any other type comes out of the
    /// cast as null.
    /// </summary>
    private object mData;

    private UILabel mLblRanking;
    private UILabel mLblName;
    private GameObject mIcon;
    private UISprite mSprIcon1;
    private UISprite mSprIcon2;
    private UISprite mSprIcon3;
    private UILabel mLblReward;
    private UILabel[] mLblRewardNum;
    private UISprite[] mSprResourcesReward;
    private UILabel mLblAdditonal;
    private GameObject mObjAdditonalReward;
    private UILabel mLblAdditonalNum;
    private UISprite mSprAdditonalResourcesReward;
    private UILabel mLblFamilyMaster;
    private UILabel mLblFamilyLevel;
    private UILabel mLblFamilyMember;

    protected override void Start()
    {
        mLblRanking = UnityHelper.GetLabel(transform, "FamilyIcon/Ranking");
        mLblName = UnityHelper.GetLabel(transform, "FamilyIcon/Name");
        mIcon = UnityHelper.GetObject(transform, "FamilyIcon/Icon");
        mSprIcon1 = UnityHelper.GetSprite(mIcon, "Icon1");
        mSprIcon2 = UnityHelper.GetSprite(mIcon, "Icon2");
        mSprIcon3 = UnityHelper.GetSprite(mIcon, "Icon3");
        mLblReward = UnityHelper.GetLabel(transform, "Reward/First/Title");
        mLblReward.text = XmlModel.GetLanguage("glory_reward");
        mLblRewardNum = new UILabel[2];
        mLblRewardNum[0]  = UnityHelper.GetLabel(transform, "Reward/First/Num1");
        mLblRewardNum[1] = UnityHelper.GetLabel(transform, "Reward/First/Num2");
        mSprResourcesReward = new UISprite[2];
        mSprResourcesReward[0] = UnityHelper.GetSprite(transform, "Reward/First/Icon1");
        mSprResourcesReward[1] = UnityHelper.GetSprite(transform, "Reward/First/Icon2");
        mLblAdditonal = UnityHelper.GetLabel(transform, "Reward/Second/Title");
        mLblAdditonal.text = XmlModel.GetLanguage("glory_additonal");
        mLblAdditonalNum = UnityHelper.GetLabel(transform, "Reward/Second/Num");
        mSprAdditonalResourcesReward = UnityHelper.GetSprite(transform, "Reward/Second/Icon");
        mObjAdditonalReward = UnityHelper.GetObject(transform, "Reward/Second");
        mLblFamilyMaster = UnityHelper.GetLabel(transform, "FamilyDetail/FamilyMaster");
        mLblFamilyLevel = UnityHelper.GetLabel(transform, "FamilyDetail/FamilyMember");
        mLblFamilyMember = UnityHelper.GetLabel(transform, "FamilyDetail/FamilyMember");
        
        base.Start();
    }

    /// <summary>
    /// Nothing is redrawn when mData is null, so the widgets keep their earlier content.
    /// </summary>
    protected override void CommitData()
    {
        if (mData != null)
        {
            RankBattleTeamListValue value = mData as RankBattleTeamListValue;
            mLblRanking.text = "Top " + value.mRanking;
            // Shows "[pname]", or blank when pname is null or empty.
            mLblName.text = value.pname != null && !value.pname.Equals(string.Empty) ? "[" + value.pname + "]" : string.Empty;
            CreateIcon(value.family_huId);

            // The lookup key is mRanking, which GloryController sets from list position, so the
            // entry at index 0 reads XmlContest entry 1.
            XmlContest contest = XmlModel.Get<XmlContest>(value.mRanking);
            // Only the first comma-separated entry of award_1 is used. Its '_' parts give the type
            // code at index 0 and the amount at index 2. Example: "2_0_500" shows "500" with the
            // sprite "G".
            string[] reward = contest.award_1.Split(new char[] { ',' });
            string[] rewardNum = reward[0].Split(new char[] { '_' });
            mLblRewardNum[0].text = rewardNum[2];
            ResourcesIcon(mSprResourcesReward[0], rewardNum[0]);
            // award_2 is split by '_' as a whole, without the comma step. An empty award_2 hides
            // the second reward block.
            if (!contest.award_2.Equals(string.Empty))
            {
                rewardNum = contest.award_2.Split(new char[] { '_' });
                mLblAdditonalNum.text = rewardNum[2];
                ResourcesIcon(mSprAdditonalResourcesReward, rewardNum[0]);
                mObjAdditonalReward.SetActive(true);
            }
            else
            {
                mObjAdditonalReward.SetActive(false);
            }

            mLblFamilyMaster.text = XmlModel.GetLanguage("glory_lianmengzhang") + value.owname;
            mLblFamilyMember.text = XmlModel.GetLanguage("glory_renshu") + value.cur_player + " / " + value.max_player;
          }
    }



    /// <summary>
    /// Expects at least three comma-separated parts: "a,b,c" becomes the sprites "1_a", "2_b" and
    /// "3_c". It always makes the emblem visible.
    /// </summary>
    private void CreateIcon(string str)
    {
        mIcon.gameObject.SetActive(true);
        string[] strIcons = str.Split(new char[] { ',' });
        mSprIcon1.spriteName = "1_" + strIcons[0];
        mSprIcon2.spriteName = "2_" + strIcons[1];
        mSprIcon3.spriteName = "3_" + strIcons[2];
    }
    
    /// <summary>
    /// Maps a reward type code to a sprite name. A code with no branch, such as "7", leaves the
    /// sprite unchanged, and codes "1" and "5" both give "D".
    /// </summary>
    private void ResourcesIcon(UISprite spr, string StrResourcesIcon)
    {
        if (StrResourcesIcon.Equals("1"))//灵玉
        {
            spr.spriteName = "D";
        }
        else if (StrResourcesIcon.Equals("2"))//金币
        {
            spr.spriteName = "G";
        }
        else if (StrResourcesIcon.Equals("3"))//武魂
        {
            spr.spriteName = "W";
        }
        else if (StrResourcesIcon.Equals("4"))//体力
        {
            spr.spriteName = "F";
        }
        else if (StrResourcesIcon.Equals("5"))//元宝
        {
            spr.spriteName = "D";
        }
        else if (StrResourcesIcon.Equals("6"))//竞技币
        {
            spr.spriteName = "FR";
        }
        else if (StrResourcesIcon.Equals("9"))//公会贡献
        {
            spr.spriteName = "GX";
        }
        else if (StrResourcesIcon.Equals("10"))//历劫币
        {
            spr.spriteName = "LJ";
        }
        else if (StrResourcesIcon.Equals("11"))//战绩
        {
            spr.spriteName = "ZJ";
        }
        else if (StrResourcesIcon.Equals("12"))//荤菜
        {
            spr.spriteName = "HJ";
        }
        else if (StrResourcesIcon.Equals("13"))//铜钻
        {
            spr.spriteName = "TZ";
        }
        else if (StrResourcesIcon.Equals("14"))//银钻
        {
            spr.spriteName = "YZ";
        }
        else if (StrResourcesIcon.Equals("15"))//红钻
        {
            spr.spriteName = "HZ";
        }
        else if (StrResourcesIcon.Equals("16"))//经验
        {
            spr.spriteName = "E";
        }
        else if (StrResourcesIcon.Equals("17"))//荣耀
        {
            spr.spriteName = "HE";
        }
        else if (StrResourcesIcon.Equals("18"))//魂力
        {
            spr.spriteName = "O";
        }

    }

    public object Data
    {
        get
        {
            return mData;
        }
        set
        {
            mData = value;
        }
    }
}
