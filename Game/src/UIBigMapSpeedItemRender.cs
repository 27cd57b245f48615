/*
 * Renders one speed-up item in a list. The icon, quality frame, background, owned count, and
 * coloured name and description all come from the item's XmlEquip record. With none owned, the row
 * offers buy-and-use at the listed price; otherwise it offers use. The chosen action goes to
 * eventHandler together with the item data.
 */
using UnityEngine;

public class UIBigMapSpeedItemRender : UIItemRenderer
{
    private UISprite mIcon;
    private UISprite mIconBG;
    private UISprite mIconBorder;
    private UILabel mNum;
    private UILabel mText;
    private UILabel mPrice;
    private UIButton mUse;
    private UIButton mBuy;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon");
        mIconBG = UnityHelper.GetSprite(transform, "Icon/Background");
        mIconBorder = UnityHelper.GetSprite(transform, "Icon/Border");
        mNum = UnityHelper.GetLabel(transform, "Icon/Label");
        mText = UnityHelper.GetLabel(transform, "Text");
        mUse = UnityHelper.GetButton(transform, "Use");
        mBuy = UnityHelper.GetButton(transform, "Buy");
        mPrice = UnityHelper.GetLabel(mBuy, "Price");

        EventDelegate.Add(mUse.onClick, OnClickUse);
        EventDelegate.Add(mBuy.onClick, OnClickBuy);
        UnityHelper.SetLabelText(mUse.transform, "Label", "com_use");
        UnityHelper.SetLabelText(mBuy.transform, "Label", "com_buy_and_use");

        base.Start();
    }

    protected override void CommitData()
    {
        // Returns early when the data is not an ItemValue, which leaves the widgets as they were.
        ItemValue value = mData as ItemValue;

        if (value == null)
        {
            return;
        }

        XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(value.item_id);

        mIcon.spriteName = xmlEquip.item_icon;
        mIconBorder.spriteName = "item_" + xmlEquip.quality_id;
        mIconBG.spriteName = "bg_" + xmlEquip.quality_id;
        mNum.text = string.Format(XmlModel.GetLanguage("bigmap_yongyou"), value.num);
        // NGUI colour tags show the name in yellow and the description in white. Each [-] closes
        // the colour before it.
        mText.text = "[ffff00]" + xmlEquip.item_name + "[-]\n[ffffff]" + xmlEquip.description + "[-]";

        if (value.num == 0)
        {
            // item_cost is split on underscores and its second field is shown as the price, so the
            // cost string needs at least two fields.
            mPrice.text = xmlEquip.item_cost.Split('_')[1];
            mUse.gameObject.SetActive(false);
            mBuy.gameObject.SetActive(true);
        }
        else
        {
            mUse.gameObject.SetActive(true);
            mBuy.gameObject.SetActive(false);
        }
    }

    private void OnClickUse()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Use", mData);
    }

    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();
        eventHandler("Buy", mData);
    }
}
