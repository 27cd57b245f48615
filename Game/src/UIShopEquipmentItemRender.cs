/*
 * Fills a list cell for one equipment shop item with its icon, name, description and discounted
 * price, taken from the bound value and the equipment table. It highlights the cell through the
 * background sprite and reports clicks as "Select" with that value.
 */
using UnityEngine;

public class UIShopEquipmentItemRender : UIItemRenderer
{
    UIItemItemRenderer mItem;
    ItemStoreItemValue mValue;
    UILabel mLblName;
    UILabel mLblInfo;
    UILabel mLblGoldNum;
    UISprite mSprBg;

    protected override void Start()
    {
        mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        mLblName = UnityHelper.GetLabel(transform, "LblName");
        mLblInfo = UnityHelper.GetLabel(transform, "ScroolView/LblInfo");
        mLblGoldNum = UnityHelper.GetLabel(transform, "LblGold");
        mSprBg = UnityHelper.GetSprite(transform, "bgItem");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as ItemStoreItemValue;
            mItem.Data = "7," + mValue.item_id + ",1";
            XmlEquip xml = XmlModel.Get<XmlEquip>(mValue.item_id);
            mLblName.text = xml.item_name;
            mLblInfo.text = xml.description;
            // Uses the same rounded-up gold times rate as ShopEquipmentInfoPopup, so the cell and
            // the popup show the same price.
            mLblGoldNum.text = Mathf.CeilToInt(mValue.gold * float.Parse(mValue.disrate, System.Globalization.CultureInfo.InvariantCulture)).ToString();
            mSprBg.spriteName = mValue.isSelect ? "panel7" : "panel6";
        }
    }

    void OnClickItem(GameObject obj)
    {
        if (eventHandler != null)
        {
            // mValue is set only in CommitData, so a click before data is committed sends null.
            eventHandler.Invoke("Select", mValue);
        }
    }
}
