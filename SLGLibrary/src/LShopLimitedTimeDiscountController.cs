/*
 * Runs the limited-time discount shop tab. Start registers ShopModel observers, wires the list,
 * buy and info buttons, and then either reuses the model's cached list mListLimitedTime or asks
 * the model for fresh data. The "Open_limit_time_discount_shop_view" reply rebuilds the list, and
 * a purchase refreshes the silver and gold labels. A missing-item notice drops the cache and
 * reloads. Selection follows the same rule as the other shop tabs: one highlighted item at a time,
 * opened in ShopLimitTimePopup.
 */
using UnityEngine;
using System;

namespace SLGLibrary
{
    class LShopLimitedTimeDiscountController : LSharpBehaviour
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

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ShopModel>();
            mModel.AddObserver("Open_limit_time_discount_shop_view", UpdateData);
            mModel.AddObserver("Buy_success", BuySuccess);
            mModel.AddObserver("Limited_shop_buy_non_existent_equip", BuyNonExistentEquip);
            

            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopLimitedTimeItemRender", "Shop");
            mListContent.EventHandler = OnClickItem;
            mListContent.DataProvider = null;

            mBtnBuy = UnityHelper.GetButton(transform, "Button");
            EventDelegate.Add(mBtnBuy.onClick, OnBtn);

            LblBtnLbl = UnityHelper.GetLabel(transform, "Button/LblBtn");
            LblBtnLbl.text = XmlModel.GetLanguage("shop_recharge");

            LblLimitedTimeInfo = UnityHelper.GetLabel(transform, "LblInfo");
            LblLimitedTimeInfo.text = XmlModel.GetLanguage("shop_linitedtimeinfo");

            LblGoldNum = UnityHelper.GetLabel(transform, "Gold/Label");
            LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

            LblDiamondNum = UnityHelper.GetLabel(transform, "Diamond/Label");
            LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();

            mBtnInfo = UnityHelper.GetButton(transform, "ButtonInfo");
            // The info button opens a scrolling text popup with the limited-shop rules and a tips
            // title.
            EventDelegate.Add(mBtnInfo.onClick, () => { LabelScrollPopup.Show(XmlModel.GetLanguage("shop_limit_info"), XmlModel.GetLanguage("com_tips")); });

            // Cached data is reused only within the same server hour; for example, a cached hour
            // of 14 with a server time of 15:02 triggers a new request.
            int hour = mModel.hour;
            DateTime time = TimeHelper.GetServerTime();
            if(hour != time.Hour)
            {
                mModel.OpenLimitedTimeDiscountView();
            }
            else
            {
                if(mModel.mListLimitedTime != null)
                {
                    // Fills the list directly from the cache, without a model request.
                    UpdateData(mModel.mListLimitedTime);
                }
                else
                {
                    mModel.OpenLimitedTimeDiscountView();
                }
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
                // Clears the highlight on the chosen value so it is not left marked after the view
                // closes.
                mSelect.isSelect = false;
            }
            base.OnDestroy();
        }

        private void UpdateData(object data)
        {
            LimitStoreItemValue[] values = data as LimitStoreItemValue[];

            // A null payload, or one that is not a LimitStoreItemValue array, leaves the list as
            // it is.
            if (values != null)
            {
                mEquipmentCollection = new ListCollection();
                for (int i = 0; i < values.Length; i++)
                {
                    // A discount of 100 is rewritten to 95 in place on the item objects before
                    // they are added to the list.
                    if (100 == values[i].discount)
                    {
                        values[i].discount = 95;
                    }
                    mEquipmentCollection.Add(values[i]);
                }
                mListContent.DataProvider = mEquipmentCollection;
                mListContent.InvalidAnimateNow(1f);
            }
        }

        private void BuySuccess(object data)
        {
            LblGoldNum.text = GlobalModel.GetUser().silver.ToString();
            UITweenNumber.Begin(LblDiamondNum, GlobalModel.GetUser().gold, 0.5f);
        }

        private void BuyNonExistentEquip(object data) {
            LabelAlert.Show(XmlModel.GetLanguage((string)data) + XmlModel.GetLanguage("shop_updata_list"));
            // Dropping the cache makes the next Start request fresh data instead of showing this
            // list again.
            mModel.mListLimitedTime = null;
            mModel.OpenLimitedTimeDiscountView();
        }


        private void OnClickItem(string type, object data)
        {
            AudioManager.PlaySound("switch_interface");
            if (mSelect != null)
            {
                mSelect.isSelect = false;
                mListContent.DataProvider.UpdateItem(mSelect);
            }

            // data must be a LimitStoreItemValue; otherwise mSelect becomes null and setting
            // isSelect throws.
            mSelect = data as LimitStoreItemValue;
            mSelect.isSelect = true;
            mListContent.DataProvider.UpdateItem(mSelect);

            ShopLimitTimePopup.Show(mSelect);
        }

        private void OnBtn()
        {
            ModuleManager.Show("Pay", false);
        }
    }
}
