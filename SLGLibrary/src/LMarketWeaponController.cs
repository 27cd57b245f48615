/*
 * Shows a list of weapons for sale, lets the player pick one and buys it with silver. Start finds
 * the widgets and registers three MarketModel notifications. Only then does it ask the model to
 * open the view, so the weapon array arrives through UpdateData. UpdateData filters the array by a
 * building level, fills the tiled list and selects a first entry through OnClickItem, which keeps
 * mChoiceEquip as the single selected ItemValue. OnBtnBuy checks the chosen weapon's cost against
 * silver and either opens the shop prompt or sends the buy request; the success notification for
 * that request refreshes the currency labels.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
    class LMarketWeaponController : LSharpBehaviour
    {
        private MarketModel mModel;
        private CityModel mCityModel;
        private UIItemItemRenderer mItemIcon;
        private UIButton mBtn;
        private UILabel mLblBtnName;
        private UIListLayoutTiled mListContent;
        private ListCollection mWeaponCollection;
        private UILabel mLblGoldNum;
        private UISprite mSprGold;
        private GameObject mWinLock;
        /// <summary>
        /// Raw array from the last openWeaponView reply. OnBtnBuy searches it for prices, so it
        /// also holds weapons that were filtered out of the list.
        /// </summary>
        private PweaponListValue[] mListWeapon;
        /// <summary>
        /// Selected list entry. Its tid holds the price copied in UpdateData, and its isSelect flag
        /// is cleared when another entry is clicked.
        /// </summary>
        private ItemValue mChoiceEquip;
        private UILabel mLblGold;
        private UILabel mLblDiamond;
        private ItemDescView mItemDesc;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }
        protected override void Start()
        {
            base.Start();
            this.mModel = ModelManager.GetModel<MarketModel>();
            this.mModel.AddObserver("openWeaponView", new NotificationObserver(this.UpdateData));
            this.mModel.AddObserver("Buy_equip_no_gold", new NotificationObserver(this.IsGoToShop));
            this.mModel.AddObserver("buy_weapons_success", new NotificationObserver(this.UpdateGoldAndDiamondNumber));
            this.mCityModel = ModelManager.GetModel<CityModel>();
            this.mItemIcon = UnityHelper.GetObject(transform, "ItemDescView/ItemItemRender").GetComponent<UIItemItemRenderer>();
            // The icon and the description stay hidden until UpdateData has selected a first
            // weapon.
            this.mItemIcon.gameObject.SetActive(false);
            this.mListContent = UnityHelper.GetObject(this.transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
            this.mListContent.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
            this.mListContent.EventHandler = new TypeEventHandler(OnClickItem);
            this.mListContent.DataProvider = null;
            this.mBtn = UnityHelper.GetButton(this.transform, "Button");
            EventDelegate.Add(this.mBtn.onClick, new EventDelegate.Callback(OnBtnBuy));
            this.mLblBtnName = UnityHelper.GetLabel(this.mBtn, "Lbl");
            this.mLblBtnName.text = XmlModel.GetLanguage("marker_buy");
            this.mLblGoldNum = UnityHelper.GetLabel(transform, "Button/LblGoldNum");
            this.mSprGold = UnityHelper.GetSprite(transform, "Button/SprGold");
            // Buying stays disabled until OnClickItem has set mChoiceEquip.
            this.mBtn.isEnabled = false;
            // Panel shown over the list while its entries animate in; IsWinLock hides it again.
            this.mWinLock = UnityHelper.GetObject(transform, "Panel");
            this.mLblGold = UnityHelper.GetLabel(transform, "Bottom/LabelGold");
            this.mLblDiamond = UnityHelper.GetLabel(transform, "Bottom/LabelDiamond");
            this.mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
            this.mItemDesc.gameObject.SetActive(false);
            // The observers above are registered first, so the reply to this request reaches
            // UpdateData.
            this.mModel.RequestOpenMarketView();
        }
        protected override void OnDestroy()
        {
            if (this.mModel != null)
            {
                // This is a new delegate, but it targets the same method and instance as the one
                // added in Start, so delegate equality holds.
                this.mModel.RemoveObserver("openWeaponView", new NotificationObserver(this.UpdateData));
                this.mModel.RemoveObserver("Buy_equip_no_gold", new NotificationObserver(this.IsGoToShop));
                this.mModel.RemoveObserver("buy_weapons_success", new NotificationObserver(this.UpdateGoldAndDiamondNumber));
            }
            base.OnDestroy();
        }
        private void UpdateData(object data)
        {
            // Only weapons whose config limit_lv is at or below the clv of build data 22000009 go
            // into the list.
            this.mListWeapon = (data as PweaponListValue[]);
            // Stays a fresh ItemValue that is not in the list unless the first weapon of the array
            // passes the level check. It is selected below either way.
            ItemValue newItem = new ItemValue();
            this.mWeaponCollection = new ListCollection();
            for (int i = 0; i < this.mListWeapon.Length; i++)
            {
                XmlEquip Eitem = XmlModel.Get("XmlEquip", this.mListWeapon[i].item_id) as XmlEquip;
                if (Eitem.limit_lv <=this. mCityModel.GetBuildDataById(22000009).clv)
                {
                    ItemValue item = new ItemValue();
                    item.item_id = mListWeapon[i].item_id;
                    // tid carries the cost here; OnClickItem shows it as the price.
                    item.tid = mListWeapon[i].cost;
                    item.num = 1;
                    this.mWeaponCollection.Add(item);
                    if (i == 0)
                    {
                        newItem = item;
                    }
                }
            }
            this.mListContent.DataProvider = this.mWeaponCollection;
            this.mListContent.InvalidAnimateNow(1);
            this.mWinLock.gameObject.SetActive(true);
            // boxs is the item count capped at columnLimit.
            int boxs = mListContent.columnLimit > this.mWeaponCollection.Count ? mWeaponCollection.Count : mListContent.columnLimit;
            // page is 1 when boxs / 4 + boxs % 4 exceeds 1, else 0. With 3 items, 0.75 + 3 = 3.75
            // gives 1 and the lock stays for 0.6 seconds; with no items it is 0 and the lock lifts
            // at once.
            int page = boxs / 4f + boxs % 4 > 1f ? 1 : 0;

            // One-shot timer that hides the lock panel after the list animation.
            UpdateManager.GetInstance().AddTimerHandler(IsWinLock, page * 0.6f, 1);

            // Selects the default entry so the button, the price and the description are filled.
            OnClickItem(null, newItem);
            UpdateGoldAndDiamondNumber();
            this.mItemDesc.gameObject.SetActive(true);
        }

        private void IsWinLock()
        {
            this.mWinLock.gameObject.SetActive(false);
        }
        private void OnBtnBuy()
        {
            AudioManager.PlayButtonSound();
            // The price comes from the raw array, not from the list entry. If no entry matches the
            // chosen item_id, nothing happens.
            for (int i = 0; i < this.mListWeapon.Length; i++)
            {
                if (this.mListWeapon[i].item_id == this.mChoiceEquip.item_id)
                {
                    // A cost above the player's silver opens the shop prompt instead of sending
                    // the request.
                    if (this.mListWeapon[i].cost > GlobalModel.GetUser().silver)
                    {
                        this.IsGoToShop();
                        return;
                    }
                    this.mModel.RequestOnBuyWeapon(this.mChoiceEquip.item_id);
                    return;
                }
            }
        }
        private void OnClickItem(string type, object data)
        {
            AudioManager.PlaySound("switch_interface");
            // The old entry is deselected and redrawn before it is replaced, so only one entry
            // shows as selected.
            if (this.mChoiceEquip != null && this.mChoiceEquip.isSelect)
            {
                this.mChoiceEquip.isSelect = false;
                this.mListContent.DataProvider.UpdateItem(this.mChoiceEquip);
            }
            this.mChoiceEquip = (data as ItemValue);
            this.mChoiceEquip.isSelect = true;
            this.mListContent.DataProvider.UpdateItem(this.mChoiceEquip);
            this.mBtn.isEnabled = true;
            this.mItemDesc.SetData(this.mChoiceEquip.item_id, 0);
            this.mItemIcon.gameObject.SetActive(true);
            // Icon data is a comma-separated string built around the item id.
            this.mItemIcon.Data = "7," + this.mChoiceEquip.item_id + ",1";
            this.mLblGoldNum.text = this.mChoiceEquip.tid.ToString();
            this.mSprGold.gameObject.SetActive(true);
            // Places the gold sprite left of the price at label x minus half its width minus 5. A
            // label at x 40 with width 30 puts it at x 20.
            this.mSprGold.transform.localPosition = new UnityEngine.Vector3(this.mLblGoldNum.transform.localPosition.x - this.mLblGoldNum.localSize.x / 2f - 5f, this.mLblGoldNum.transform.localPosition.y, 1f);
        }
        private void IsGoToShop(object data = null)
        {
            // Also serves as the Buy_equip_no_gold observer, which is why it takes a data
            // argument. When the alert callback reports 1, the ForceCollection window opens.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null, delegate (int detail)
            {
                if (detail == 1)
                {
                    Window.Show("ForceCollection", 0);
                }
            }, "com_confirm", "com_cancel");
        }
        private void UpdateGoldAndDiamondNumber(object data = null)
        {
            // The gold label shows the user's silver, and the diamond label counts up to the
            // user's gold over 0.5 seconds. UpdateData and the buy_weapons_success notification
            // both call this.
            this.mLblGold.text = GlobalModel.GetUser().silver.ToString();
            UITweenNumber.Begin(this.mLblDiamond, GlobalModel.GetUser().gold, 0.5f, "", true, null);
        }
    }
}
