/*
 * Renders one family member in the title-setting list: the avatar sprite, nickname, and battle
 * power and prestige with thousands separators. Its button reports the member to eventHandler as
 * "Click".
 */
using UnityEngine;

public class UIBigMapPalaceTitleSettingRender : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mName;
    private UILabel mPower;
    private UILabel mPrestige;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mName = UnityHelper.GetLabel(transform, "Name");
        mPower = UnityHelper.GetLabel(transform, "Power/Label");
        mPrestige = UnityHelper.GetLabel(transform, "Prestige/Label");
        UIButton btnSetting = UnityHelper.GetButton(transform, "Setting");
        EventDelegate.Add(btnSetting.onClick, OnClickSet);

        UnityHelper.SetLabelText(btnSetting.transform, "Label", "bigmap_peizhi");
        base.Start();
    }

    protected override void CommitData()
    {
        FamilyMemberInfoValue value = mData as FamilyMemberInfoValue;
        // The avatar sprite name is "h" plus the avatar id, the same scheme the title row uses.
        mIcon.spriteName = "h" + value.AvatarID;
        mName.text = value.Nickname;
        mPower.text = value.Battle_num.ToString("N0");
        mPrestige.text = value.Prestige.ToString("N0");
    }

    private void OnClickSet()
    {
        eventHandler.Invoke("Click", mData);
    }
}
