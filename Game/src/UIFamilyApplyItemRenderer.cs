/*
 * Shows one applicant's avatar, level and nickname from an ApplyListData. Its two buttons send
 * that applicant's inner value to the list's handler as "agree" or "refuse", and each press plays
 * the button sound first.
 */
using UnityEngine;

public class UIFamilyApplyItemRenderer : UIItemRenderer
{
    private UISprite mSprHead;

    private UILabel mLblLevel;

    private UILabel mLblName;

    private UILabel mLblAgree;

    private UILabel mLblRefuse;

    private UIButton mBtnAgree;

    private UIButton mBtnRefuse;

    protected override void Start()
    {
        mSprHead = UnityHelper.GetSprite(transform, "Head");
        mLblLevel = UnityHelper.GetLabel(transform, "Level");
        mLblName = UnityHelper.GetLabel(transform, "Name");
        mLblAgree = UnityHelper.GetLabel(transform, "Btn_agree/Label");
        mLblRefuse = UnityHelper.GetLabel(transform, "Btn_refuse/Label");
        mLblAgree.text = XmlModel.GetLanguage("family_agree");
        mLblRefuse.text = XmlModel.GetLanguage("family_refuse");
        mBtnAgree = UnityHelper.GetButton(transform, "Btn_agree");
        mBtnRefuse = UnityHelper.GetButton(transform, "Btn_refuse");
        EventDelegate.Add(mBtnAgree.onClick, OnClickAgree);
        EventDelegate.Add(mBtnRefuse.onClick, OnClickRefuse);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            var applyListData = mData as ApplyListData;
            // The sprite name is "h" plus the avatar id, so id 12 gives "h12". The level reads
            // "Lv." followed by the number.
            mSprHead.spriteName = "h" + applyListData.value.avatraID;
            mLblLevel.text = "Lv." + applyListData.value.level;
            mLblName.text = applyListData.value.nickName;
        }
    }

    private void OnClickAgree()
    {
        AudioManager.PlayButtonSound();
        // Passes the inner value rather than the ApplyListData wrapper, so the handler receives
        // the applicant record itself.
        eventHandler.Invoke("agree", (mData as ApplyListData).value);
    }

    private void OnClickRefuse()
    {
        AudioManager.PlayButtonSound();
        eventHandler.Invoke("refuse", (mData as ApplyListData).value);
    }
}
