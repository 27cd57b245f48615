/*
 * List row for a buff that can be bought. It shows the buff's icon, name, detail text and how many
 * the player owns, then shows either Use or Buy depending on that count. Clicks are passed to the
 * list owner through eventHandler with "Use" or "Buy" and the row's data.
 */
using UnityEngine;

public class UIBigMapBuffDetailRender : UIItemRenderer
{
    private UISprite mIcon;
    private UILabel mHave;
    private UILabel mName;
    private UILabel mDesc;
    private UILabel mPrice;
    private UIButton mUse;
    private UIButton mBuy;

    protected override void Start()
    {
        mIcon = UnityHelper.GetSprite(transform, "Icon/Sprite");
        mHave = UnityHelper.GetLabel(transform, "Icon/Have");
        mName = UnityHelper.GetLabel(transform, "Normal/Name");
        mDesc = UnityHelper.GetLabel(transform, "Normal/Desc");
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
        BigMapBuffTypeValue value = mData as BigMapBuffTypeValue;
        mIcon.spriteName = value.xml.icon;
        mName.text = value.xml.name;
        mDesc.text = value.xml.detail;

        ItemValue package = GlobalModel.GetInstance().GetItemById(value.xml.equip_id);
        // An item missing from the inventory counts as 0 owned.
        int have = package != null ? package.num : 0;

        mHave.text = string.Format(XmlModel.GetLanguage("bigmap_yongyou"), have);

        // With none owned, Buy shows with the price. Otherwise only Use shows, and the price label
        // is not updated.
        if (have == 0)
        {
            mPrice.text = value.xml.price.ToString();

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

        // The row does no using or buying itself; the owner receives the same data object and acts
        // on it.
        eventHandler.Invoke("Use", mData);
    }

    private void OnClickBuy()
    {
        AudioManager.PlayButtonSound();

        eventHandler.Invoke("Buy", mData);
    }
}
