/*
 * Shows one boss damage ranking row: the rank, the nickname and the damage dealt, which is
 * formatted with group separators.
 */
using UnityEngine;

public class UIFamilyBossRankItemRenderer : UIItemRenderer
{
    private UILabel mLblRank;

    private UILabel mLblNickname;

    private UILabel mLblDamage;

    protected override void Start()
    {
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
        mLblNickname = UnityHelper.GetLabel(transform, "Nickname");
        mLblDamage = UnityHelper.GetLabel(transform, "Damage");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var guildSlefBossValue = mData as GuildSlefBossValue;
            // Appending string.Empty turns the rank number into text.
            mLblRank.text = guildSlefBossValue.rank + string.Empty;
            mLblNickname.text = guildSlefBossValue.nickname;
            mLblDamage.text = guildSlefBossValue.hurt_hp.ToString("N0");
        }
    }
}
