/*
 * Draws one exchange offer: the item needed and the item given, each with a count, and an exchange
 * button. CommitData fills these from a SpecialChangeValue and keeps it in mValue, so the button
 * reports that value and clicks on either icon open an item description.
 */
using System;

using UnityEngine;

public class UIActivitySpecialExchangeItemRender : UIItemRenderer
{
    private UIItemItemRenderer mItem1;
    private UIItemItemRenderer mItem2;

    private UIButton mBtnGet;
    private UILabel mLbGet;

    private UILabel mLbNum1;
    private UILabel mLbNum2;
    private SpecialChangeValue mValue;

    protected override void Start()
    {
        mItem1 = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender1");
        mItem2 = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender2");
        mItem1.eventHandler = ShowItemDesc;
        mItem2.eventHandler = ShowItemDesc;
        mLbNum1 = UnityHelper.GetLabel(transform, "LabelNum1");
        mLbNum2 = UnityHelper.GetLabel(transform, "LabelNum2");
        mBtnGet = UnityHelper.GetButton(transform, "btnGet");
        mLbGet = UnityHelper.GetLabel(mBtnGet, "Label");

        EventDelegate.Add(mBtnGet.onClick, OnBuy);
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = Data as SpecialChangeValue;
            // Only the first need entry and the first change entry are shown. Each icon's data has
            // the form "bid,id,1", so the icon always carries a count of 1 and the real count goes
            // to the labels.
            mItem1.Data = mValue.need[0].bid + "," + mValue.need[0].id + ",1";
            mItem2.Data = mValue.change[0].bid + "," + mValue.change[0].id + ",1";
            mLbNum1.text = "x" + mValue.need[0].num;
            mLbNum2.text = "x" + mValue.change[0].num;
            // A cStat of 2 disables the button and shows the exchanged text. Every other value
            // enables it with the exchange text.
            if (mValue.cStat == 2)
            {
                //已经兑换
                mLbGet.text = XmlModel.GetLanguage("activity_special_exchange_have_to_exchange");//已兑换
                mBtnGet.isEnabled = false;
            }
            else
            {
                //未兑换
                mBtnGet.isEnabled = true;
                mLbGet.text = XmlModel.GetLanguage("activity_special_exchange_exchange");
            }
        }
    }

    void OnBuy()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            // The listener receives the whole value stored by the last CommitData, not just its
            // ids.
            eventHandler("Select", mValue);
        }
    }

    private void ShowItemDesc(string type, object data)
    {
        AudioManager.PlayButtonSound();
        // Icon data is expected as "bid,id,num" and is rebuilt into a CommonRewardValue for the
        // popup. Data that is not a string is ignored.
        if (data is string)
        {
            CommonRewardValue value = new CommonRewardValue();
            string[] s = ((string)data).Split(new char[] { ',' });
            value.bid = int.Parse(s[0]);
            value.id = int.Parse(s[1]);
            value.num = int.Parse(s[2]);
            ItemDescPopup.Show(value);
        }
    }
}
