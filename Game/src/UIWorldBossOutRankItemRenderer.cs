/*
 * Fills one row of a world boss damage ranking from a ranking value: the player's name, the damage
 * dealt, and the rank followed by a dot.
 */
using UnityEngine;

public class UIWorldBossOutRankItemRenderer : UIItemRenderer
{
   
    private UISprite mSprBack;
    private UILabel mLblRank;
    private UILabel mLblName;
    private UILabel mLblHurt;

    protected override void Start()
    {
        mSprBack = UnityHelper.GetSprite(transform, "Back");
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblHurt = UnityHelper.GetLabel(transform, "Hurt");
        base.Start();
    }

    protected override void CommitData()
    {
        if(mData != null)
        {
            BossTopListValue value = (mData as BossTopListValue);
            mLblName.text = value.Nickname;
            mLblHurt.text = value.Hurt_hp.ToString();
            // The background shows on even ranks only, so rows 2, 4 and 6 are shaded and alternate
            // with 1, 3 and 5.
            if(value.Order_num%2 == 0)
            {
                mSprBack.gameObject.SetActive(true);
            }
            else
            {
                mSprBack.gameObject.SetActive(false);
            }
            mLblRank.text = value.Order_num.ToString() + ".";
        }
    }
}
