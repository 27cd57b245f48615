/*
 * Lists the limited-time discount goods, marks the tapped one and opens ShopLimitTimePopup for it,
 * while keeping the currency labels current. Start reuses the list cached on ShopModel when it was
 * fetched in the current server hour. Otherwise it asks the model for a new list, which arrives as
 * Open_limit_time_discount_shop_view and rebuilds the view. A purchase rejected as 18_4 or 18_5
 * drops the cache and fetches again. OnDestroy removes the three observers and clears the
 * selection flag.
 */
using System;
using UnityEngine;

public class ShopLimitedTimeDiscountController : Controller
{
    private ShopModel mModel;

    private UIListLayoutTiled mListContent;
    private ListCollection mEquipmentCollection;
    private UIButton mBtnBuy;

    private UILabel LblBtnLbl;
    private UILabel LblLimitedTimeInfo;
    private UILabel LblGoldNum;
    private UILabel LblDiamondNum;
    private UIButton mBtnInfo;

    private LimitStoreItemValue mSelect;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ShopModel>();
        mModel.AddObserver("Open_limit_time_discount_shop_view", UpdateData);
        mModel.AddObserver("Buy_success", BuySuccess);
        mModel.AddObserver("Limited_shop_buy_non_existent_equip", BuyNonExistentEquip);

        mListContent = UnityHelper.GetObject(this.transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopLimitedTimeItemRender", "Shop");
        mListContent.EventHandler = OnClickItem;
        mListContent.DataProvider = null;

        mBtnBuy = UnityHelper.GetButton(this.transform, "Button");
        EventDelegate.Add(this.mBtnBuy.onClick, OnBtn);

        LblBtnLbl = UnityHelper.GetLabel(this.transform, "Button/LblBtn");
        LblBtnLbl.text = XmlModel.GetLanguage("shop_recharge");

        LblLimitedTimeInfo = UnityHelper.GetLabel(this.transform, "LblInfo");
        LblLimitedTimeInfo.text = XmlModel.GetLanguage("shop_linitedtimeinfo");

        LblGoldNum = UnityHelper.GetLabel(this.transform, "Gold/Label");
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

        LblDiamondNum = UnityHelper.GetLabel(this.transform, "Diamond/Label");
        LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();

        mBtnInfo = UnityHelper.GetButton(this.transform, "ButtonInfo");
        // The info button shows the rules text in a scrolling popup.
        EventDelegate.Add(this.mBtnInfo.onClick, ()=> { LabelScrollPopup.Show(XmlModel.GetLanguage("shop_limit_info"), XmlModel.GetLanguage("com_tips")); });

		// The model's hour starts at -1, so the first opening always sends a request. After that,
		// the cache is reused only while the server hour matches; for example, a list fetched at
		// 14:10 is fetched again at 15:00.
		if (mModel.hour != TimeHelper.GetServerTime(TimeHelper.ticks).Hour)
        {
            mModel.OpenLimitedTimeDiscountView();
        }
        else if (mModel.mListLimitedTime != null)
        {
            UpdateData(mModel.mListLimitedTime);
        }
        else
        {
            mModel.OpenLimitedTimeDiscountView();
        }

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Open_limit_time_discount_shop_view", UpdateData);
            mModel.RemoveObserver("Buy_success", BuySuccess);
            mModel.RemoveObserver("Limited_shop_buy_non_existent_equip", BuyNonExistentEquip);
        }

        if (mSelect != null)
        {
            mSelect.isSelect = false;
        }

        base.OnDestroy();
    }

    private void UpdateData(object data)
    {
        LimitStoreItemValue[] list = data as LimitStoreItemValue[];

        if (list != null)
        {
            mEquipmentCollection = new ListCollection();

            for (int i = 0; i < list.Length; i++)
            {
                // A discount of 100 is shown as 95. The array is the one cached on ShopModel, so
                // the change persists there and the popup also computes its price from 95.
                if (list[i].discount == 100)
                    list[i].discount = 95;

                mEquipmentCollection.Add(list[i]);
            }

            mListContent.DataProvider = mEquipmentCollection;
            // The list's appearance animation is triggered after each new data set.
            mListContent.InvalidAnimateNow();
        }
    }

    private void BuySuccess(object data)
    {
        // Silver is set at once, while the gold label animates to its new value.
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();
        UITweenNumber.Begin(LblDiamondNum, GlobalModel.GetUser().gold, 0.5f);
    }

    private void BuyNonExistentEquip(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage((string)data) + XmlModel.GetLanguage("shop_updata_list"), null, 1.5f, 888);
        // Clearing the cache first means a later Start cannot reuse this list, even within the
        // same hour.
        mModel.mListLimitedTime = null;
        mModel.OpenLimitedTimeDiscountView();
    }

    private void OnClickItem(string type, object data)
    {
        AudioManager.PlaySound("switch_interface");

        // Single selection: the previous item is unmarked and redrawn before the tapped one is
        // marked.
        if (mSelect != null)
        {
            mSelect.isSelect = false;
            mListContent.DataProvider.UpdateItem(mSelect);
        }

        mSelect = data as LimitStoreItemValue;
        mSelect.isSelect = true;
        mListContent.DataProvider.UpdateItem(mSelect);

        ShopLimitTimePopup.Show(mSelect);
    }

    private void OnBtn()
    {
		ModuleManager.Show("Pay");
    }
}
