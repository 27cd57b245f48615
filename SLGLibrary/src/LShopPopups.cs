/*
 * Two shop purchase popups that each take their item record from a paired host script, find their
 * NGUI widgets by path in Start, fill them from XmlEquip config and send a buy request through
 * ShopModel. The equipment popup lets the player pick a quantity from zero up to what their gold
 * covers, capped at 99, using buttons or a slider, and keeps the count, total cost and buy button
 * in step. The limited-time popup buys one unit at a discounted price. Both register ShopModel
 * observers in Start, and Close removes them before removing the popup. When gold is short, an
 * alert offers to open the Pay module.
 */
using UnityEngine;

namespace SLGLibrary
{
    /// <summary>
    /// Popup for buying several units of one equipment item; the total price and the enabled state
    /// of the buy button follow mBuyNum.
    /// </summary>
    class LShopEquipmentInfoPopup : LSharpBehaviour
    {
        ShopEquipmentInfoPopup mMain;

        public ItemStoreItemValue mEquipValue;

        public int mType;

        ShopModel mModel;
        UIItemItemRenderer mItemEquip;
        UILabel mLblName;
        UILabel mLblLimitLvNum;
        UILabel mLblLimitLv;
        UILabel mLblUnitPriceNum;
        UILabel mLblUnitPrice;
        UILabel mLblEquipInfo;
        UIButton mBtnAddBuyEquipNum;
        UIButton mBtnSubBuyEquipNum;
        UILabel mLblBuyNum;
        UIButton mButtonBuyEquip;
        UILabel mLblCostNum;
        UIButton mBtnClose;
        UISlider mSlider;
        private int mEquipCost;
        private int mBuyNum;
        private int mBuyCountNum;

        private bool mSliderIsTouch;

        /// <summary>
        /// Start and CommitData read mEquipValue, so it is copied here from the host
        /// ShopEquipmentInfoPopup.
        /// </summary>
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as ShopEquipmentInfoPopup;
            mEquipValue = mMain.mEquipValue;
            mType = mMain.mType;
        }

        protected override void Start()
        {

            mModel = ModelManager.GetModel<ShopModel>();
            // A successful purchase and the missing-item notification both close the popup through
            // BuySuccess.
            mModel.AddObserver("Buy_success", BuySuccess);
            mModel.AddObserver("Equip_shop_buy_non_existent_equip", BuySuccess);

            mItemEquip = UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
            mItemEquip.eventHandler = delegate (string type, object obj)
            {
                ItemDescPopup.Show(mEquipValue.item_id);
            };

            mLblName = UnityHelper.GetLabel(transform, "Info/LblName");
            mLblLimitLvNum = UnityHelper.GetLabel(transform, "Info/LblLimitLvNum");
            mLblLimitLv = UnityHelper.GetLabel(mLblLimitLvNum, "LabelLimitLv");
            mLblLimitLv.text = XmlModel.GetLanguage("shop_use_lv");
            mLblUnitPriceNum = UnityHelper.GetLabel(transform, "Info/LblUnitPriceNum");
            mLblUnitPrice = UnityHelper.GetLabel(mLblUnitPriceNum, "LabelUnitPrice");
            mLblUnitPrice.text = XmlModel.GetLanguage("shop_equip_cost");
            mLblEquipInfo = UnityHelper.GetLabel(transform, "Info/LblInfo");

            mBtnAddBuyEquipNum = UnityHelper.GetButton(transform, "BtnAdd");
            mBtnSubBuyEquipNum = UnityHelper.GetButton(transform, "BtnSub");
            mLblBuyNum = UnityHelper.GetLabel(transform, "Slider/Label");
            mButtonBuyEquip = UnityHelper.GetButton(transform, "BtnBuy");
            EventDelegate.Add(mButtonBuyEquip.onClick, OnButtonBuy);
            // The button starts disabled because nothing is selected yet; UpdateLblBuyNum enables
            // it once mBuyNum is above zero.
            mButtonBuyEquip.isEnabled = false;
            mLblCostNum = UnityHelper.GetLabel(transform, "BtnBuy/Lbl");
            mBtnClose = UnityHelper.GetButton(transform, "BtnClose");
            EventDelegate.Add(mBtnAddBuyEquipNum.onClick, OnAdd);
            EventDelegate.Add(mBtnSubBuyEquipNum.onClick, OnSub);
            EventDelegate.Add(mBtnClose.onClick, Close);

            mSlider = UnityHelper.GetObject(transform, "Slider").GetComponent<UISlider>();
            EventDelegate.Add(mSlider.onChange, OnClickSlider);

            // Records whether the slider is held, so OnClickSlider can ignore the onChange events
            // raised when UpdateLblBuyNum sets mSlider.value from code.
            UIEventListener.Get(mSlider.gameObject).onPress = delegate (GameObject obj, bool state)
            {
                mSliderIsTouch = state;
            };
            CommitData();
        }

        /// <summary>
        /// ShowEquipInfo must run first because initBuyCountNum divides by the mEquipCost it sets.
        /// Using count + 1 steps gives one slider stop for each integer from 0 to count; for
        /// example, a count of 8 gives 9 stops spaced 0.125 apart.
        /// </summary>
        void CommitData()
        {
            ShowEquipInfo();
            initBuyCountNum();
            mSlider.numberOfSteps = mBuyCountNum + 1;
        }

        private void ShowEquipInfo()
        {
            XmlEquip showequip = XmlModel.Get("XmlEquip", mEquipValue.item_id) as XmlEquip;
            mLblName.text = showequip.item_name;
            mLblLimitLvNum.text = "Lv." + showequip.limit_lv;
            // The unit price is the listed gold divided by the rate, rounded up: gold 100 with
            // disrate "0.8" gives 125. The invariant culture makes "0.8" parse the same on any
            // device locale.
            mEquipCost = Mathf.CeilToInt(mEquipValue.gold / float.Parse(mEquipValue.disrate, System.Globalization.CultureInfo.InvariantCulture));
            mLblUnitPriceNum.text = mEquipCost.ToString();
            mItemEquip.Data = "7," + showequip.item_id + ",1";
            mLblEquipInfo.text = showequip.description;
        }

        private void initBuyCountNum()
        {
            mBuyNum = 0;
            mBuyCountNum = Mathf.FloorToInt((float)GlobalModel.GetUser().gold / mEquipCost);
            mBuyCountNum = mBuyCountNum > 99 ? 99 : mBuyCountNum;
            UpdateLblBuyNum();
        }

        private void OnAdd()
        {
            AudioManager.PlayButtonSound();
            // The count is clamped at mBuyCountNum, and the labels are refreshed even when the
            // count does not change.
            if (mBuyNum < mBuyCountNum)
            {
                mBuyNum++;
            }
            UpdateLblBuyNum();
        }

        private void OnSub()
        {
            AudioManager.PlayButtonSound();
            if (0 < mBuyNum)
            {
                mBuyNum--;
            }
            UpdateLblBuyNum();
        }

        private void UpdateLblBuyNum()
        {
            // Shows the count as "chosen/max" and the total as count times unit price; OnButtonBuy
            // later parses that total back from mLblCostNum.
            mLblBuyNum.text = mBuyNum + "/" + mBuyCountNum;
            mLblCostNum.text = (mBuyNum * mEquipCost).ToString();
            mButtonBuyEquip.isEnabled = mBuyNum > 0;
            // Moves the slider to the matching fraction, and to 0 when nothing is affordable so
            // the division by zero is avoided.
            mSlider.value = mBuyCountNum == 0 ? 0 : (float)mBuyNum / mBuyCountNum;
        }

        private void OnClickSlider()
        {
            // Reacts only while the user is dragging, so value changes made from code do not
            // overwrite mBuyNum.
            if (mSliderIsTouch)
            {
                // Maps the slider fraction back to a count, rounding up: a count of 8 at value
                // 0.375 gives 3. This handler does not write mSlider.value, so it does not trigger
                // itself again.
                mBuyNum = Mathf.CeilToInt(mBuyCountNum * UIProgressBar.current.value);
                mLblBuyNum.text = mBuyNum + "/" + mBuyCountNum;
                mLblCostNum.text = (mBuyNum * mEquipCost).ToString();
                mButtonBuyEquip.isEnabled = mBuyNum > 0;
            }
        }

        private void OnButtonBuy()
        {
            AudioManager.PlayButtonSound();
            // The check uses the total displayed on the button rather than recomputing it, so the
            // label must always hold mBuyNum * mEquipCost.
            if (GlobalModel.GetUser().gold >= int.Parse(mLblCostNum.text))
            {
                // Sends the request with 1 as the first argument and the chosen quantity; the
                // popup closes only when the model answers with a notification.
                mModel.BuyShopGoods(1, mEquipValue.item_id, mBuyNum);
            }
            else
            {
                IsGoToShop();
            }
        }

        private void OnButtonClose()
        {
            AudioManager.PlayCloseSound();
            Close();
        }

        private void BuySuccess(object data)
        {
            Close();
        }

        /// <summary>
        /// The null check covers a Close that happens before Start has assigned mModel. The
        /// observer names here must match the ones added in Start.
        /// </summary>
        private void Close()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("Buy_success", BuySuccess);
                mModel.RemoveObserver("Equip_shop_buy_non_existent_equip", BuySuccess);
            }
            PopupManager.RemovePopup(gameObject, true);
        }

        void IsGoToShop(object data = null)
        {
            // When the alert callback reports 1, the Pay module opens and this popup closes; any
            // other value leaves the popup open.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"),
    XmlModel.GetLanguage("com_tips"), 3, null, delegate (int detail)
    {
        if (detail == 1)
        {
            ModuleManager.Show("Pay", false);
            Close();
        }
    }, "com_confirm", "com_cancel");
        }
    }
}


namespace SLGLibrary
{
    /// <summary>
    /// Popup for buying a single limited-time item, showing the list price next to the discounted
    /// price.
    /// </summary>
    class LShopLimitTimePopup : LSharpBehaviour
    {
        ShopLimitTimePopup mMain;

        public LimitStoreItemValue mEquipValue;
        ShopModel mModel;
        UIItemItemRenderer mItemRenderer;
        UILabel mLblName;
        UILabel mLblLevelCapNum;
        UILabel mLblLevelCap;
        UILabel mLblEquipAttributeNum;
        UILabel mLblEquipAttribute;
        UILabel mLblInfo;
        UIButton mBtnBuy;
        UILabel mLblBtnBuy;
        UILabel mLblUnitPriceNum;
        UISprite mSprUnitPriceLine;
        UIButton mBtnClose;
        UILabel mLblLv;
        UILabel mLblQuality;
        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
            mMain = mScript as ShopLimitTimePopup;
            mEquipValue = mMain.mEquipValue;
        }

        protected override void Start()
        {

            mModel = ModelManager.GetModel<ShopModel>();
            mModel.AddObserver("Buy_success", BuySuccess);
            // Both the success notification and the missing-item notification close the popup.
            mModel.AddObserver("Limited_shop_buy_non_existent_equip", BuySuccess);

            mItemRenderer = UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
            mItemRenderer.eventHandler = delegate (string type, object obj)
            {
                ItemDescPopup.Show(mEquipValue.item_id);
            };

            mLblName = UnityHelper.GetLabel(transform, "Info/LabelName");
            mLblLevelCapNum = UnityHelper.GetLabel(transform, "Info/LabelLevelCap");
            mLblLevelCap = UnityHelper.GetLabel(mLblLevelCapNum, "Label");
            mLblEquipAttributeNum = UnityHelper.GetLabel(transform, "Info/Label");
            mLblEquipAttribute = UnityHelper.GetLabel(mLblEquipAttributeNum, "Label");
            mLblInfo = UnityHelper.GetLabel(transform, "Info/LabelInfo");

            mBtnBuy = UnityHelper.GetButton(transform, "Button");
            EventDelegate.Add(mBtnBuy.onClick, OnButtonBuy);

            mLblBtnBuy = UnityHelper.GetLabel(mBtnBuy, "Label");
            // The list price label sits at the popup root, and its child "Line" sprite is resized
            // in CommitData.
            mLblUnitPriceNum = UnityHelper.GetLabel(transform, "Label");
            mSprUnitPriceLine = UnityHelper.GetSprite(mLblUnitPriceNum, "Line");
            mBtnClose = UnityHelper.GetButton(transform, "ButtonClose");
            EventDelegate.Add(mBtnClose.onClick, OnBtnClose);

            mLblLv = UnityHelper.GetLabel(transform, "LabelLv");
            mLblQuality = UnityHelper.GetLabel(transform, "LabelQuality");
            CommitData();
        }

        void CommitData()
        {
            XmlEquip showequip = XmlModel.Get("XmlEquip", mEquipValue.item_id)as XmlEquip;
            mItemRenderer.Data = "7,"+ showequip.item_id + ",1";
            mLblName.text = showequip.item_name;
            mLblLevelCapNum.text = "Lv." + showequip.limit_lv;
            mLblLevelCap.text = XmlModel.GetLanguage("shop_limitlv");
            // The stat shown depends on place. Place 1 shows physical attack, or magic attack when
            // physical attack is 0. Place 2 shows physical defence, 4 shows magic defence and 3
            // shows hp under the "shop_troops" text. Any other place leaves the attribute label
            // unchanged.
            if (showequip.place == 1)
            {
                if (showequip.equip_phy_att != 0)
                {
                    mLblEquipAttributeNum.text = showequip.equip_phy_att.ToString();
                    mLblEquipAttribute.text = XmlModel.GetLanguage("shop_phyatt");
                }
                else
                {
                    mLblEquipAttributeNum.text = showequip.equip_magic_att.ToString();
                    mLblEquipAttribute.text = XmlModel.GetLanguage("shop_magicatt");
                }
            }
            if (showequip.place == 2)
            {
                mLblEquipAttributeNum.text = showequip.equip_phy_def.ToString();
                mLblEquipAttribute.text = XmlModel.GetLanguage("shop_phydef");
            }
            if (showequip.place == 4)
            {
                mLblEquipAttributeNum.text = showequip.equip_magic_def.ToString();
                mLblEquipAttribute.text = XmlModel.GetLanguage("shop_magicdef");
            }
            if (showequip.place == 3)
            {
                mLblEquipAttributeNum.text = showequip.equip_hp.ToString();
                mLblEquipAttribute.text = XmlModel.GetLanguage("shop_troops");
            }
            mLblInfo.text = showequip.description;
            // For item_type 1, a fixed "Lv.1" and a quality string coloured from
            // ColorConfig.QulityStr are shown, with the NGUI "[-]" tag ending the colour. For
            // other types, the level-cap label moves down by its own height and the attribute
            // label is hidden.
            if (1 == showequip.item_type)
            {
                mLblLv.text = "Lv.1";
                mLblQuality.text = ColorConfig.QulityStr[showequip.quality_id] + showequip.quality + "[-]";
            }
            else
            {
                mLblLevelCapNum.transform.localPosition = new Vector3(mLblLevelCapNum.transform.localPosition.x, mLblLevelCapNum.transform.localPosition.y - mLblLevelCapNum.localSize.y);
                mLblEquipAttributeNum.gameObject.SetActive(false);
            }
            // The base price comes from the XmlShop record keyed by the same item id.
            XmlShop showItem = XmlModel.Get("XmlShop", mEquipValue.item_id) as XmlShop;
            mLblUnitPriceNum.text = showItem.cost.ToString();
            // The line is sized to the label's width plus 60 and keeps its height, so it follows
            // the length of the price text.
            mSprUnitPriceLine.SetDimensions((int)mLblUnitPriceNum.localSize.x + 60, (int)mSprUnitPriceLine.localSize.y);
            // The discount is a percentage and the result is rounded up: a cost of 250 at discount
            // 75 gives 187.5, shown as "188". A whole-number float prints without decimals, so
            // int.Parse in OnButtonBuy can read it.
            mLblBtnBuy.text = Mathf.Ceil((float)showItem.cost * mEquipValue.discount / 100f).ToString();
        }
        private void OnButtonBuy()
        {
            AudioManager.PlayButtonSound();
            if (GlobalModel.GetUser().gold >= int.Parse(mLblBtnBuy.text))
            {
                // The quantity is always 1; the popup closes when the model reports the result.
                mModel.BuyLimitedTimeGoods(mEquipValue.item_id, 1);
            }
            else
            {
                IsGoToShop();
            }
        }

        void OnBtnClose()
        {
            AudioManager.PlayCloseSound();
            Close();
        }

        /// <summary>
        /// Removes the same two observers that Start registered, skipping this when Start never
        /// ran, and then removes the popup.
        /// </summary>
        void Close()
        {
            if (mModel != null)
            {
                mModel.RemoveObserver("Buy_success", BuySuccess);
                mModel.RemoveObserver("Limited_shop_buy_non_existent_equip", BuySuccess);
            }
            PopupManager.RemovePopup(gameObject, true);
        }
        private void BuySuccess(object data)
        {
            Close();
        }

        void IsGoToShop(object data = null)
        {
            // Same flow as in the equipment popup: a callback value of 1 opens the Pay module and
            // closes this popup.
            Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"),
                XmlModel.GetLanguage("com_tips"), 3, null, delegate (int detail)
                {
                    if (detail == 1)
                    {
                        ModuleManager.Show("Pay", false);
                        Close();
                    }
                }, "com_confirm", "com_cancel");
        }
    }
}
