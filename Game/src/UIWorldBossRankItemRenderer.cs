/*
 * Fills one row of the world boss damage ranking from a BossTopListValue, and when the formation
 * button is pressed it sends that player's heroes and profile out through eventHandler as an
 * "openPlayer" event. Start must run first. It looks up every child widget by path and registers
 * the button callback, and both CommitData and OnClickArmy use those fields. CommitData shows a
 * plain rank number for rows after third place, or a colored number with a rank icon for the top
 * three. It then marks the local user's own row and stripes odd rows.
 */
using UnityEngine;

public class UIWorldBossRankItemRenderer : UIItemRenderer
{
    //挑战背景
    UISprite mSprBack;

    //挑战本人背景
    UISprite mSprSelfBack;

    //伤害背景
    UISprite mSprHurtBack;

    //名次图标
    UISprite mSprRank;

    // 前三名次
    UILabel mLblRankTop3;

    //排名
    UILabel mLblRank;
    //玩家名字
    UILabel mLblName;

    //战力
    UILabel mLblPower;

    //伤害
    UILabel mLblHurt;

    //阵型
    UILabel mLblArmy;
    //阵型按钮
    UIButton mBtnArmy;

    //名次颜色
    private readonly string[] strColor = new string[] {    
         string.Empty,
         "[ff5a00]",
         "[ff8208]",
         "[ffba00]"
    };

    protected override void Start()
    {
        mSprBack = UnityHelper.GetSprite(transform, "BackGround");
        mSprSelfBack = UnityHelper.GetSprite(transform, "SelfBack");
        mSprHurtBack = UnityHelper.GetSprite(transform, "HurtBack");

        mSprRank = UnityHelper.GetSprite(transform, "Rank");
        mLblRankTop3 = UnityHelper.GetLabel(transform, "Rank/RankNum");
        mLblRank = UnityHelper.GetLabel(transform, "RankNum");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblPower = UnityHelper.GetLabel(transform, "Power");

        mLblHurt = UnityHelper.GetLabel(transform, "Hurt");
        mLblArmy = UnityHelper.GetLabel(transform, "Btn_army/Label");
        // The formation button caption comes from the language table, not from the prefab.
        mLblArmy.text = XmlModel.GetLanguage("family_bossRankFormation");// "阵型";
        mBtnArmy = UnityHelper.GetButton(transform, "Btn_army");

        EventDelegate.Add(mBtnArmy.onClick, OnClickArmy);
        base.Start();
    }

    private void OnClickArmy()
    {
        AudioManager.PlayButtonSound();
        // Builds a new DefianterValue whose hero_info has exactly Hero_list.Length new entries,
        // each copying id, level, quality (from qua) and star by index.
        var val = mData as BossTopListValue;
        var dee = new DefianterValue();
        dee.hero_info = new DeheroValue[val.Hero_list.Length];
        for (int i = 0; i < val.Hero_list.Length; i++)
        {
            dee.hero_info[i] = new DeheroValue();
            dee.hero_info[i].hero_id = val.Hero_list[i].hero_id;
            dee.hero_info[i].hero_lv = val.Hero_list[i].hero_lv;
            dee.hero_info[i].quality = val.Hero_list[i].qua;
            dee.hero_info[i].star = val.Hero_list[i].star;
        }
        dee.familyname = val.Family_name;
        dee.level = val.Level;
        dee.nickname = val.Nickname;
        dee.order_num = val.Order_num;
        dee.pic = val.AvatarID;
        dee.power = val.Battle_num;
        dee.user_id = val.User_id;
        dee.huid = val.Huid;
        // The row opens nothing itself; whoever supplied eventHandler decides what "openPlayer"
        // does.
        eventHandler("openPlayer", dee);
    }
    protected override void CommitData()
    {
        if (mData != null)
        {
            var val = mData as BossTopListValue;
            // Ranks 4 and beyond use the plain label and the shared "title4" backdrop. Ranks 3 and
            // below, including 0, take the top-three branch.
            if (val.Order_num > 3)
            {
                mLblRank.text = val.Order_num.ToString();
                mLblRankTop3.gameObject.SetActive(false);
                mLblRank.gameObject.SetActive(true);
                mSprRank.gameObject.SetActive(false);

                mSprHurtBack.spriteName = "title4";
            }
            else
            {
                // strColor is indexed by rank, so rank 2 yields "[ff8208]2[-]", where [-] closes
                // the NGUI color tag. Slot 0 is empty so that index and rank line up.
                mLblRankTop3.text = strColor[val.Order_num] + val.Order_num.ToString()
                    + "[-]";
                mLblRankTop3.gameObject.SetActive(true);
                mLblRank.gameObject.SetActive(false);
                mSprRank.gameObject.SetActive(true);

                // Only first place gets the "sign" icon; for second and third the icon object
                // stays active with an empty sprite name.
                mSprRank.spriteName = val.Order_num == 1 ? "sign" : string.Empty;

                // Ranks 1 to 3 map to the "title1" to "title3" hurt backdrops.
                mSprHurtBack.spriteName = "title" + val.Order_num.ToString();
            }

            // The row is highlighted when its user id matches the logged-in user's id.
            if (val.User_id == GlobalModel.GetUser().id)
            { //如果是自己
                mSprSelfBack.gameObject.SetActive(true);
            }
            else
            {
                mSprSelfBack.gameObject.SetActive(false);
            }
            mLblName.text = val.Nickname;

            mLblHurt.text = val.Hurt_hp.ToString();
            mLblPower.text = val.Battle_num.ToString();

            // Odd ranks show the background and even ranks hide it, which gives alternating
            // stripes keyed to Order_num rather than to the row's list position.
            if (val.Order_num % 2 == 0)
            {
                mSprBack.gameObject.SetActive(false);
            }
            else
            {
                mSprBack.gameObject.SetActive(true);
            }

        }
    }
}
