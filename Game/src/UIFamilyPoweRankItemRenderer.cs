/*
 * Renders one row of a family power ranking. Start looks up the row's widgets and wires the check
 * button. CommitData fills the widgets from an AllFamilyPowerListValue. A click on the check
 * button passes that entry's user_id to eventHandler under "CheckUserInfo".
 */
using UnityEngine;

public class UIFamilyPoweRankItemRenderer : UIItemRenderer
{
    UISprite mSprBackground;
    UILabel mLblRank;
    UILabel mLblName;
    UILabel mLblPower;
    UISprite mSprHead;
    UIButton mBtnCheck;

    protected override void Start()
    {
        mSprBackground = UnityHelper.GetSprite(transform, "Background");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblRank = UnityHelper.GetLabel(transform, "Rank");
		mLblPower = UnityHelper.GetLabel(transform, "Power");
        mSprHead = UnityHelper.GetSprite(transform, "Head");
        mBtnCheck = UnityHelper.GetButton(transform, "Check");

        EventDelegate.Add(mBtnCheck.onClick, OnClickCheck);

        UnityHelper.GetLabel(mBtnCheck, "Label").text = XmlModel.GetLanguage("family_memberlist_operation_1");

        base.Start();
    }

    void OnClickCheck()
    {
        AudioManager.PlayButtonSound();

        var d = mData as AllFamilyPowerListValue;
        if (this.eventHandler != null)
        {
            this.eventHandler("CheckUserInfo", d.user_id);
        }
    }

    protected override void CommitData()
    {
        var d = mData as AllFamilyPowerListValue;
        if (d != null)
        {
            // The current user's own row gets the panel36 background and every other row gets
            // panel28, so the player can spot themselves in the list.
            if (d.user_id == GlobalModel.GetUser().id)
            {
                mSprBackground.spriteName = "panel36";
            }
            else
            {
                mSprBackground.spriteName = "panel28";
            }

            mLblName.text = d.nickname;
            // N0 adds the current culture's group separators and drops decimals, e.g. 1234567
            // shows as 1,234,567.
            mLblPower.text = d.battle_num.ToString("N0");
            mLblRank.text = d.order_num.ToString();
            // The head sprite name is "h" followed by the avatar id, e.g. avatarID 5 gives "h5".
            mSprHead.spriteName = "h" + d.avatarID.ToString();    
        }
    }
}
