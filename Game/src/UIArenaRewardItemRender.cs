/*
 * Draws one weekly arena reward row: the condition text, the reward icon and amount, and a claim
 * button that reports the row to the list's owner. CommitData looks up the reward's table row by
 * id and sets the button's state. Clicking the icon opens the item description.
 */
using UnityEngine;
using System;

public class UIArenaRewardItemRender : UIItemRenderer
{
    private UIItemItemRenderer mItem;
    private UILabel mLbl;
    private UILabel mLblNum;
    private UIButton mBtn;
    private UILabel mLblBtn;

    private AthleticsWeekRewardValue mValue;
    private ItemValue mItemValue;

    protected override void Start()
    {
        this.mItem =  UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        this.mItem.eventHandler = OnInfo;
        this.mLbl = UnityHelper.GetLabel(transform, "Lbl");
        this.mLblNum = UnityHelper.GetLabel(transform,"LblNum");
        this.mBtn = UnityHelper.GetButton(transform, "Btn");
        this.mLblBtn = UnityHelper.GetLabel(mBtn, "Lbl");
        this.mLblBtn.text = XmlModel.GetLanguage("arena_reward_item_btn_lbl");
        EventDelegate.Add(mBtn.onClick, OnBtn);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as AthleticsWeekRewardValue;
            XmlFighterWeekReward fighterWeekReward = XmlModel.Get<XmlFighterWeekReward>(mValue.id);
            // Only the second '_' field of the condition is shown, so "x_50" fills the format with
            // 50.
            string[] str = fighterWeekReward.condition.Split('_');
            mLbl.text = string.Format(XmlModel.GetLanguage("arena_reward_condition"), str[1]);

            // The button and its label are reset before the checks, so state from earlier data
            // does not carry over. A get of 0 disables the claim, and an open_reward of 1 disables
            // it and shows the rewarded text.
            mBtn.isEnabled = true;
            mLblBtn.text = XmlModel.GetLanguage("arena_reward_item_btn_lbl");
            if (mValue.get == 0)
            {
                mBtn.isEnabled = false;
            }

            if (mValue.open_reward == 1)
            {
                mBtn.isEnabled = false;
                mLblBtn.text = XmlModel.GetLanguage("arena_rewarded");
            }
            mItemValue = new ItemValue();
            mItemValue.item_id = mValue.reward.bid;
            // The icon shows a single unit, and the real amount goes into mLblNum.
            mItemValue.num = 1;
            mItem.Data = mItemValue;
            mLblNum.text = mValue.reward.num.ToString();
        }
    }

    private void OnBtn()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // The list's owner receives "Select" along with this row's value and handles the
            // claim.
            eventHandler("Select", mValue);
        }
    }

    private void OnInfo(string type, object data)
    {
        AudioManager.PlayButtonSound();
        ItemDescPopup.Show(mItemValue.item_id, null, 1);
    }

}
