/*
 * Shows one row of a family member list, built from either member info or a power-list entry, and
 * reports clicks through eventHandler. Start caches the widgets and wires both the check button
 * and a click on the whole row. CommitData fills the widgets according to the runtime type of
 * mData.
 */
using UnityEngine;

public class UIFamilyMemberItemRenderer : UIItemRenderer
{
    private UISprite head;
    private UILabel mLblName;
    private UILabel status;
    private UIButton mBtnCheck;
    private UILabel mLblCheck;
    private UILabel mLblPower;
    private UILabel mLblHonor;
    private UISprite mSprPost;

    protected override void Start()
    {
        head = UnityHelper.GetSprite(transform, "Head");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        status = UnityHelper.GetLabel(transform, "Status");
        mBtnCheck = UnityHelper.GetButton(transform,"Check");
        mLblCheck = UnityHelper.GetLabel(transform,"Check/Label");
        mLblPower = UnityHelper.GetLabel(transform,"Power");
        mLblHonor = UnityHelper.GetLabel(transform,"Honor");
        mSprPost = UnityHelper.GetSprite(transform,"Post");
        // The check button goes to OnClickCheck. A click anywhere on the row goes to OnClickItem.
        EventDelegate.Add(mBtnCheck.onClick, new EventDelegate.Callback(OnClickCheck));
        // Assigning onClick replaces any listener already set on this object's onClick.
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    void OnClickCheck()
    {
        AudioManager.PlayButtonSound();
        // This handler checks eventHandler for null before calling it. OnClickItem does not.
        if (eventHandler != null)
        {
            eventHandler("CheckMemberDetail", mData);
        }
    }

    void OnClickItem(GameObject go)
    {
        // A click on the player's own row sends nothing.
        if (mData is FamilyMemberInfoValue && (mData as FamilyMemberInfoValue).User_id == GlobalModel.GetUser().id)
        {
            return;
        }
        eventHandler("clickMember", mData);
    }
    protected override void CommitData()
    {
        // With null data, or any type other than the two below, the widgets are left as they were.
        if (mData != null)
        {
            if (mData is FamilyMemberInfoValue)
            {
                FamilyMemberInfoValue familyMemberInfo = mData as FamilyMemberInfoValue;
                // OpenType selects which operation text the button shows.
                mLblCheck.text = XmlModel.GetLanguage("family_memberlist_operation_" + familyMemberInfo.OpenType);
                head.spriteName = "h" + familyMemberInfo.AvatarID.ToString();
                mLblName.text = familyMemberInfo.Nickname;
                // The rank sprite is "place_" plus the place value, so 2 gives "place_2".
                mSprPost.spriteName = "place_" + familyMemberInfo.Family_place;
                // The online-status row is looked up by the Login_status string itself.
                XmlFamilyOnline xmlOnline = XmlModel.Get<XmlFamilyOnline>(familyMemberInfo.Login_status);
                // Login_status "1" shows the online text in green. Any other value shows it in
                // red.
                if (familyMemberInfo.Login_status == "1")
                {
                    status.text = ColorConfig.FormatText(xmlOnline.online_explain, "[00ff00]");
                }
                else
                {
                    status.text = ColorConfig.FormatText(xmlOnline.online_explain, "[ff0000]");
                }

                // N0 adds group separators with no decimals, so 1234567 shows as "1,234,567" in
                // cultures that use commas.
                mLblPower.text = familyMemberInfo.Battle_num.ToString("N0");
            }
            else if (mData is AllFamilyPowerListValue)
            {
                AllFamilyPowerListValue allInfo = mData as AllFamilyPowerListValue;
                // Power list entries always use operation text 1 and never set the status label.
                mLblCheck.text = XmlModel.GetLanguage("family_memberlist_operation_1");
                head.spriteName = "h" + allInfo.avatarID.ToString();
                mLblName.text = allInfo.nickname;
                mSprPost.spriteName = "place_" + allInfo.family_place;
                // Same N0 format as the member branch.
                mLblPower.text = allInfo.battle_num.ToString("N0");
            }
        }
    }
}
