/*
 * Draws one arena shop entry from an XmlFighterShop row: the item icon, its name from the
 * equipment table, the price and the purchase limit. Clicking anywhere on the row reports it to
 * the list's owner unless alliance_limit is 0.
 */
using UnityEngine;

public class UIArenaShopItemRender : UIItemRenderer
{
    private UIItemItemRenderer mItem;
    private XmlFighterShop mValue;
    private UILabel mLblName;
    private UILabel mLblGoldNum;
    private UILabel mLblLimitNum;
    private UISprite mItemBg;

    protected override void Start()
    {
        this.mItem = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        UIEventListener.Get(gameObject).onClick = OnClickItem; 
        this.mLblName = UnityHelper.GetLabel(transform, "LblName");
        this.mLblGoldNum = UnityHelper.GetLabel(transform, "LblGold");
        this.mLblLimitNum = UnityHelper.GetLabel(transform, "LabelLimitNum");
        this.mItemBg = UnityHelper.GetSprite(transform, "Sprite");
        base.Start();
    }

    protected override void CommitData()
    {
        if (mData != null)
        {
            mValue = mData as XmlFighterShop;
            // The item renderer receives a comma-separated string that ends with the shop item id
            // and 1.
            mItem.Data = "7," + mValue.item_id + ",1";
            XmlEquip equip = XmlModel.Get<XmlEquip>(mValue.item_id);
            mLblName.text = equip.item_name;
            
            mLblGoldNum.text = mValue.sale_price.ToString();

            // A negative limit shows no limit text; 0 or more shows the limit text followed by the
            // number.
            if (-1 < mValue.alliance_limit)
            {
                mLblLimitNum.text = XmlModel.GetLanguage("arena_shop_item_limit_num_info") + mValue.alliance_limit.ToString();
            }
            else
            {
                mLblLimitNum.text = string.Empty;
            }

            // The background sprite shows only when the limit is 0, which is also the case where
            // OnClickItem ignores clicks.
            mItemBg.gameObject.SetActive(0 == mValue.alliance_limit);
        }
       
    }

    private void OnClickItem(object obj)
    {
        if (eventHandler != null && mValue.alliance_limit != 0)
        {
            eventHandler("Select", mValue);
        }
    }
}
