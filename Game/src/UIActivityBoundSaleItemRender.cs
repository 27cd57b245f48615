/*
 * Renders one bundle-sale row with three reward items, an old price with a strike line, the
 * current price and a buy button. CommitData fills it from a BundledItemValue whenever data is
 * set. A buy tap passes the value up through eventHandler as "Select".
 */
using UnityEngine;

public class UIActivityBoundSaleItemRender : UIItemRenderer
{
    private UIItemItemRenderer[] mItem;
    private UILabel mLblCost;
    private UILabel mLblCost2;
    private UIButton mBtnBuy;
    private UILabel mLblBtn;
    private UISprite mSprLine;

    private BundledItemValue mValue;

    /// <summary>
    /// Marks the first CommitData; later calls also refresh the price labels' inline sprites.
    /// </summary>
    private bool isFirst = true;

    protected override void Start()
    {
        mItem = new UIItemItemRenderer[3];
        for (int i = 0; i < 3; i++)
        {
            mItem[i] = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender" + (i + 1));
            mItem[i].eventHandler = ShowItemDesc;
        }
        mLblCost = UnityHelper.GetLabel(transform, "LblCost");
        mLblCost2 = UnityHelper.GetLabel(transform, "LblCost2");
        mBtnBuy = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtnBuy.onClick, OnBuy);
        mLblBtn = UnityHelper.GetLabel(mBtnBuy, "Lbl");
        mSprLine = UnityHelper.GetSprite(transform, "SprLine");

        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as BundledItemValue;
            mLblCost.text = mValue.oldPrice.ToString();
            // The strike line is sized from the bare old price, before the prefix text is
            // prepended. The extra 10 units make it slightly longer than the number.
            mSprLine.SetDimensions((int)mLblCost.localSize.x + 10, 10);
            mLblCost.text = XmlModel.GetLanguage("activity_bound_original_cost") + mLblCost.text;
            mLblCost2.text = XmlModel.GetLanguage("activity_bound_present_cost") + mValue.curPrice;

            // The sprite refresh is skipped on the first fill.
            if (!isFirst)
            {
                (mLblCost.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
                (mLblCost2.GetComponent("UIAddSpriteAtLabel") as UIAddSpriteAtLabel).Refresh();
            }
            isFirst = false;
            // iteminfo needs at least three entries, one per item slot.
            for (int i = 0; i < 3; i++)
            {
                mItem[i].Data = mValue.iteminfo[i];
            }
            // buy == 2 disables the button and shows the already-bought text; every other value
            // enables it.
            if (mValue.buy == 2)
            {
                mBtnBuy.isEnabled = false;
                mLblBtn.text = XmlModel.GetLanguage("activity_have_to_buy");
            }
            else
            {
                mLblBtn.text = XmlModel.GetLanguage("activity_buy");
                mBtnBuy.isEnabled = true;
            }
            // Puts the line half the label's width plus 5 to the right of the label's x, at the
            // same height.
            mSprLine.transform.localPosition = new Vector3(mLblCost.transform.localPosition.x + mLblCost.localSize.x / 2 + 5, mLblCost.transform.localPosition.y, 1);
        }
    }

    private void OnBuy()
    {
        AudioManager.PlayButtonSound();
        if (eventHandler != null)
        {
            eventHandler("Select", mValue);
        }
    }

    private void ShowItemDesc(string type, object data)
    {
        AudioManager.PlayButtonSound();
        if (data is CommonRewardValue)
        {
            CommonRewardValue rewardValue = data as CommonRewardValue;
            ItemDescPopup.Show(rewardValue);
        }
    }
}
