/*
 * Runs the equipment shop tab. Start subscribes to ShopModel notifications and then asks the model
 * to open the shop. The "Open_equipment_shop_view" reply, carrying an item array, fills a tiled
 * list. The user's silver and gold are shown and refreshed after a purchase. A clicked item is
 * highlighted and opened in an info popup, and up/down arrow sprites show whether the list can
 * scroll further. OnDestroy removes the observers added in Start and clears the highlight on the
 * last chosen item.
 */
using UnityEngine;
using System.Collections;
using System;

namespace SLGLibrary
{
    class LShopEquipmentController : LSharpBehaviour
    {

        private ShopModel mModel;

        private UIListLayoutTiled mListContent;

        private ListCollection mEquipmentCollection;

        private UIButton mBtnRecharge;

        private UILabel LblBtnLbl;

        private UILabel LblGoldNum;

        private UILabel LblDiamondNum;

        private ItemStoreItemValue mSelect;


        private UISprite mListUp;

        private UISprite mListDown;

        /// <summary>
        /// Panel y position treated as the top of the scroll range when RefreshListPanelCuesArrow
        /// decides which arrows to show.
        /// </summary>
        private float mTopNum = 250;

        /// <summary>
        /// Total content height, set by ListArrow each time the list is refilled.
        /// </summary>
        private float mListPanelHeight = 0f;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }

        protected override void Start()
        {
            mModel = ModelManager.GetModel<ShopModel>();
            // The observers are registered before OpenPropShopView is called, so a reply sent
            // during that call still reaches these handlers.
            mModel.AddObserver("Open_equipment_shop_view", UpdateData);
            mModel.AddObserver("Buy_success", BuySuccess);
            mModel.AddObserver("Equip_shop_buy_non_existent_equip" , BuyNonExistentEquip);

            mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
            mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopEquipmentItemRender", "Shop");
            mListContent.EventHandler = OnClickItem;
            mListContent.DataProvider = null;

            mBtnRecharge = UnityHelper.GetButton(transform, "Button");
            EventDelegate.Add(mBtnRecharge.onClick, OnBtnRecharge);

            LblBtnLbl = UnityHelper.GetLabel(transform, "Button/LblBtn");
            LblBtnLbl.text = XmlModel.GetLanguage("shop_recharge");

            LblGoldNum = UnityHelper.GetLabel(transform, "Gold/Label");
            LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

            LblDiamondNum = UnityHelper.GetLabel(transform, "Diamond/Label");
            LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();
            // The arrow sprites are looked up before the first list update, because ListArrow uses
            // them.
            initPanelCuesArrow();
            mModel.OpenPropShopView();
            base.Start();
        }

        protected override void OnDestroy()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("Open_equipment_shop_view", UpdateData);
                mModel.RemoveObserver("Buy_success", BuySuccess);
                mModel.RemoveObserver("Equip_shop_buy_non_existent_equip", BuyNonExistentEquip);
            }
            if (mSelect != null)
            {
                // Clears the flag on the chosen item value, so that item is not left marked as
                // selected after this view is gone.
                mSelect.isSelect = false;
            }
            base.OnDestroy();
        }

        private void UpdateData(object data)
        {
           ItemStoreItemValue[] values = data as ItemStoreItemValue[];

            // A null payload, or one that is not an ItemStoreItemValue array, leaves the current
            // list untouched.
            if (values != null)
            {
                mEquipmentCollection = new ListCollection();
                for(int i= 0 ;i< values.Length ;i++){
                    mEquipmentCollection.Add(values[i]);
                }
                mListContent.DataProvider = mEquipmentCollection;
                mListContent.InvalidAnimateNow(1f);
                ListArrow();
            }
        }

        private void BuySuccess(object data)
        {
            LblGoldNum.text = GlobalModel.GetUser().silver.ToString();
            // The diamond label counts up to the new gold value over half a second, while the
            // silver label is set at once.
            UITweenNumber.Begin(LblDiamondNum, GlobalModel.GetUser().gold, 0.5f);
        }

        private void BuyNonExistentEquip(object data) {
            // data is a language key for the item; its text is joined to a list-refresh notice,
            // and then the shop data is requested again.
            LabelAlert.Show(XmlModel.GetLanguage((string)data)+XmlModel.GetLanguage("shop_updata_list"));
            mModel.OpenPropShopView();
        }

        private void OnClickItem(string type, object data)
        {
            AudioManager.PlaySound("switch_interface");
            // The previous item is cleared and redrawn before the new one is marked, so clicks
            // through this handler leave at most one item highlighted.
            if (mSelect != null)
            {
                mSelect.isSelect = false;
                mListContent.DataProvider.UpdateItem(mSelect);
            }
            mSelect = data as ItemStoreItemValue;
            mSelect.isSelect = true;
            mListContent.DataProvider.UpdateItem(mSelect);

            ShopEquipmentInfoPopup.Show(mSelect, 1);
        }

        private void OnBtnRecharge()
        {
            ModuleManager.Show("Pay", false);
        }


        private void initPanelCuesArrow()
        {
            mListUp = UnityHelper.GetSprite(transform, "Up");
            mListDown = UnityHelper.GetSprite(transform, "Down");
        }

        private void ListArrow()
        {
            // The row count is the item count divided by the column limit, rounded up. For
            // example, 10 items in 4 columns give 3 rows, and 3 rows times cellHeight give the
            // content height.
            mListPanelHeight = Mathf.Ceil((((ArrayList)mListContent.DataProvider).Count / (float)mListContent.columnLimit)) * mListContent.cellHeight;
            // The down arrow shows only if the content is taller than the panel's visible height.
            // The up arrow starts hidden, and scroll stops hand both arrows to
            // RefreshListPanelCuesArrow.
            mListDown.gameObject.SetActive(mListPanelHeight > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
            mListUp.gameObject.SetActive(false);
            mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
        }

        private void RefreshListPanelCuesArrow()
        {
            // Up shows once the parent's y rises above mTopNum. Down shows while mTopNum plus the
            // hidden height is still above the current y; for example, 250 + 600 - 400 = 450 keeps
            // it visible until y reaches 450.
            mListUp.gameObject.SetActive((mListContent.transform.parent.localPosition.y > mTopNum));
            mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
        }
    }

}
