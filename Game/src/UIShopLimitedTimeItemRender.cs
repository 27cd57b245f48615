/*
 * Fills a list cell for a limited-time equipment offer with quality-coloured name, description,
 * shop cost and discounted cost. It sizes a sprite under the cost label from the widths of the
 * gold icon and discounted label, and reports clicks as "Select" with the bound data.
 */
using UnityEngine;

public class UIShopLimitedTimeItemRender : UIItemRenderer
{
    UIItemItemRenderer mItemItemRenderer;
    UILabel mlblName;
    UILabel mlblInfo;
    UILabel mlblGlod;
    UILabel mlblLimitedGlod;
    UISprite mSprLine;
    UISprite mSprGold;
    UISprite mSprBg;

    protected override void Start()
    {
        mItemItemRenderer = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        mlblName = UnityHelper.GetLabel(transform, "LblName");
        mlblInfo = UnityHelper.GetLabel(transform, "LabelInfo");
        mlblGlod = UnityHelper.GetLabel(transform, "LabelGold");
        mlblLimitedGlod = UnityHelper.GetLabel(transform, "LabelLimitedGold");
        mSprLine = UnityHelper.GetSprite(mlblGlod, "Sprite");
        mSprGold = UnityHelper.GetSprite(mlblGlod, "SprGold");
        mSprBg = UnityHelper.GetSprite(transform, "light");
        UIEventListener.Get(gameObject).onClick = OnClickItem;
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            LimitStoreItemValue value = mData as LimitStoreItemValue;
            XmlEquip xmlEquip = XmlModel.Get<XmlEquip>(value.item_id);
            mItemItemRenderer.Data = "7," + xmlEquip.item_id + ",1";
            // The quality colour prefix is indexed by quality id, and "[-]" ends that colour in
            // NGUI's markup so it doesn't spill past the name.
            mlblName.text = ColorConfig.QulityStr[xmlEquip.quality_id] + xmlEquip.item_name + "[-]";
            mlblInfo.text = xmlEquip.description;
            XmlShop shop = XmlModel.Get<XmlShop>(value.item_id);
            mlblGlod.text = shop.cost.ToString();
            // The discount is a percentage of the shop cost, rounded up; for example, cost 250 at
            // 33 gives 82.5, shown as 83.
            mlblLimitedGlod.text = Mathf.CeilToInt((float)shop.cost * (float)value.discount / 100f).ToString();
            // The width is the gold icon's width plus the discounted label's width plus 10 pixels;
            // the height is unchanged.
            mSprLine.SetDimensions((int)mSprGold.localSize.x + (int)mlblLimitedGlod.localSize.x + 10, (int)mSprLine.localSize.y);
            mSprBg.spriteName = value.isSelect ? "panel7" : "panel6";
        }
    }

    private void OnClickItem(GameObject go)
    {
        if (eventHandler != null)
        {
            eventHandler.Invoke("Select", mData);
        }
    }
}
