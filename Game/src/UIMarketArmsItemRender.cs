/*
 * Renders one munition entry of the shop's barracks page and holds the data types it is built
 * from. CommitData turns the attached MarketArmsItemValue into an ItemValue for the icon, picks a
 * diamond or gold sprite from the munition's config type and shows the config amount. It enables
 * the button only when the user's item list holds that item id. Clicking the icon opens an item
 * description popup, and the button passes the entry to the list's eventHandler as a "Select"
 * event.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 普通商店兵营界面item
/// </summary>
public class UIMarketArmsItemRender : UIItemRenderer
{
    private MarketArmsItemValue mItemValue;

    private UIItemItemRenderer mItemRenderer;

    UILabel mLblNum;

    UISprite mSprIcon;

    UIButton mBtn;
    UILabel mLblBtn;

    protected override void Start()
    {
        mItemRenderer = UnityHelper.Get<UIItemItemRenderer>(transform, "ItemItemRender");
        mItemRenderer.eventHandler = OnClickEquip;
        mLblNum = UnityHelper.GetLabel(transform, "Label");

        mSprIcon = UnityHelper.GetSprite(transform, "Spr");

        mBtn = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtn.onClick, OnClickItem);
        mLblBtn = UnityHelper.GetLabel(mBtn, "Lbl");

        base.Start();
    }

    protected override void CommitData()
    {
        // With no data nothing is updated, so the previous entry's display stays.
        if (mData != null)
        {
            mItemValue = mData as MarketArmsItemValue;

            XmlMunitions xml = XmlModel.Get<XmlMunitions>(mItemValue.value.item_id);

            ItemValue item = new ItemValue();
            item.item_id = mItemValue.value.item_id;
            item.num = 1;
            mItemRenderer.Data = item;

            // munitions_type 1 shows the diamond sprite; any other type shows gold.
            if (xml.munitions_type == 1)
            {
                mSprIcon.spriteName = "diamond";
            }
            else
            {
                mSprIcon.spriteName = "gold";
            }
            mSprIcon.transform.localScale = new Vector3(1.5f, 1.5f);
            mLblNum.text = "x" + xml.num;
            mLblBtn.text = XmlModel.GetLanguage("marker_armsButton");
            // Disabled by default; the loop below turns it on at the first owned match.
            mBtn.isEnabled = false;

            List<ItemValue> items = ModelManager.GetModel<GlobalModel>().Items;
            for (int i = 0; i < items.Count; i++)
            {
                // Both conditions must hold, so a match happens only when the munition's item_id
                // is nonzero.
                if (items[i].item_id == mItemValue.value.item_id && items[i].item_id != 0)
                {
                    mBtn.isEnabled = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 显示装备详情
    /// </summary>
    /// <param name="typr"></param>
    /// <param name="data"></param>
    void OnClickEquip(string typr, object data)
    {
        // Builds a single-item reward record from the current entry's id so ItemDescPopup can
        // describe it.
        CommonRewardValue cv = new CommonRewardValue();
        cv.bid = 7;
        cv.ctype = "item";
        cv.id = mItemValue.value.item_id;
        cv.num = 1;
        ItemDescPopup.Show(cv, null, ItemDescType.Normal);
    }

    void OnClickItem()
    {
        AudioManager.PlayButtonSound();
        // Nothing is raised when no handler is attached.
        if (eventHandler != null)
            eventHandler("Select", mItemValue);
    }
}

////////兵营显示数据
public class MarkerWeaponItemValue
{
    public List<PweaponListValue> mItemList;           //武器数量列表
    public int isLight;//是否解锁
}

/// <summary>
/// 兵营物品数据
/// </summary>
public class MarketArmsItemValue
{
    public PmunitionValue value;
    public bool isLight;
    public int num;
}
