/*
 * Shows a buy popup for one equipment shop item. Show instantiates the prefab, registers it with
 * PopupManager and sets the item and type before Start runs. Start wires the labels and controls,
 * and CommitData then prices the item and sets the slider. The unit price is gold times the
 * discount rate, rounded up; the most the player can buy is what their gold covers, capped at 99.
 * The add/sub buttons and slider set the quantity, the buy button sends it through ShopModel, and
 * either model notification closes the popup and drops its observers.
 */
using UnityEngine;

public class ShopEquipmentInfoPopup : UIAutoCommitBehaviour
{
    public ItemStoreItemValue mEquipValue = null;
    public int mType;

    private ShopModel mModel = null;
    private UIItemItemRenderer mItemEquip = null;
    private UILabel mLblName = null;
    private UILabel mLblLimitLvNum = null;
    private UILabel mLblLimitLv = null;
    private UILabel mLblUnitPriceNum = null;
    private UILabel mLblUnitPrice = null;
    private UILabel mLblEquipInfo = null;
    private UIButton mBtnAddBuyEquipNum = null;
    private UIButton mBtnSubBuyEquipNum = null;
    private UILabel mLblBuyNum = null;
    private UIButton mButtonBuyEquip = null;
    private UILabel mLblCostNum = null;
    private UIButton mBtnClose = null;
    private UISlider mSlider = null;

    private int mEquipCost = 0;
    private int mBuyNum = 0;           //购买数量
    private int mBuyCountNum = 0;      //可购买数量
    /// <summary>
    /// True only while the slider is held, so OnClickSlider ignores slider changes made in code
    /// when UpdateLblBuyNum sets its value.
    /// </summary>
    private bool mSliderIsTouch = false;

    public static void Show(ItemStoreItemValue itemValue, int type, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("ShopEquipmentInfoPopup", "Shop");
        GameObject go = Instantiate(prefab) as GameObject;
        ShopEquipmentInfoPopup window = go.GetComponent<ShopEquipmentInfoPopup>();
        PopupManager.AddPopup(go, true, false, parent);
        window.mEquipValue = itemValue;
        window.mType = type;
    }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ShopModel>();
        mModel.AddObserver("Buy_success", BuySuccess);
        mModel.AddObserver("Equip_shop_buy_non_existent_equip", BuySuccess);

        mItemEquip = UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        // Clicking the item icon opens the description popup for this item.
        mItemEquip.eventHandler = (type, obj) =>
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
        mButtonBuyEquip.isEnabled = false; //需要买的装备只要不为0就可以买
        mLblCostNum = UnityHelper.GetLabel(transform, "BtnBuy/Lbl");
        mBtnClose = UnityHelper.GetButton(transform, "BtnClose");
        EventDelegate.Add(mBtnAddBuyEquipNum.onClick, OnAdd);
        EventDelegate.Add(mBtnSubBuyEquipNum.onClick, OnSub);
        EventDelegate.Add(mBtnClose.onClick, Close);
        mSlider = UnityHelper.GetObject(transform, "Slider").GetComponent<UISlider>();
        EventDelegate.Add(mSlider.onChange, OnClickSlider);
        UIEventListener.Get(mSlider.gameObject).onPress = (obj, state) => { mSliderIsTouch = state; };
        CommitData();
    }

    protected override void CommitData()
    {
        ShowEquipInfo();
        initBuyCountNum();
        // One step per whole quantity from 0 to the maximum; for example, a maximum of 5 gives 6
        // steps, 0 to 5.
        mSlider.numberOfSteps = mBuyCountNum + 1;
    }

    void ShowEquipInfo()
    {
        XmlEquip equipInfo = XmlModel.Get("XmlEquip", mEquipValue.item_id) as XmlEquip;
        mLblName.text = equipInfo.item_name;
        mLblLimitLvNum.text = "Lv." + equipInfo.limit_lv.ToString();
        // The rate is parsed with the invariant culture, so '.' is the decimal mark on any locale.
        // Example: gold 150 with rate "0.85" gives 127.5, rounded up to 128.
        mEquipCost = Mathf.CeilToInt(mEquipValue.gold * float.Parse(mEquipValue.disrate, System.Globalization.CultureInfo.InvariantCulture));
        mLblUnitPriceNum.text = mEquipCost.ToString();
        mItemEquip.Data = "7," + equipInfo.item_id + ",1";
        mLblEquipInfo.text = equipInfo.description;
    }

    void initBuyCountNum()
    {
        mBuyNum = 0;
        // Example: 1000 gold at a unit price of 128 gives 7.8, floored to 7; the result is then
        // capped at 99.
        mBuyCountNum = Mathf.FloorToInt(GlobalModel.GetUser().gold / (float)mEquipCost);
        mBuyCountNum = mBuyCountNum <= 99 ? mBuyCountNum : 99;
        UpdateLblBuyNum();
    }

    void OnAdd()
    {
        AudioManager.PlayButtonSound();
        if (mBuyNum < mBuyCountNum)
        {
            mBuyNum++;
        }
        UpdateLblBuyNum();
    }

    void OnSub()
    {
        AudioManager.PlayButtonSound();
        if (0 < mBuyNum)
        {
            mBuyNum--;
        }
        UpdateLblBuyNum();
    }

    void UpdateLblBuyNum()
    {
        mLblBuyNum.text = mBuyNum + "/" + mBuyCountNum;
        mLblCostNum.text = (mBuyNum * mEquipCost).ToString();
        mButtonBuyEquip.isEnabled = mBuyNum > 0;
        // Keeps the slider in step with the quantity; a maximum of 0 leaves it at 0 instead of
        // dividing by zero.
        mSlider.value = mBuyCountNum != 0 ? (float)(mBuyNum) / mBuyCountNum : 0;
    }

    void OnClickSlider()
    {
        if (mSliderIsTouch)
        {
            // Rounding up means any drag past 0 selects at least 1.
            //设置mBuyNum、mLblBuyNum、可购可需显示、按钮点击状态
            mBuyNum = Mathf.CeilToInt(mBuyCountNum * UIProgressBar.current.value);
            mLblBuyNum.text = mBuyNum + "/" + mBuyCountNum;
            mLblCostNum.text = (mBuyNum * mEquipCost).ToString();
            mButtonBuyEquip.isEnabled = mBuyNum > 0;
        }
    }

    void OnButtonBuy()
    {
        AudioManager.PlayButtonSound();
        // The total is read back from the cost label, which shows the quantity times the unit
        // price. If gold is short, the player is offered a move to the pay module instead.
        if (GlobalModel.GetUser().gold >= int.Parse(mLblCostNum.text))
        {
            mModel.BuyShopGoods((int)ShopModel.Buy_Type.Equip, mEquipValue.item_id, mBuyNum);
        }
        else
        {
            IsGoToShop();
        }
    }

    void OnButtonClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    void BuySuccess(System.Object data)
    {
        Close();
    }

    /// <summary>
    /// Observers are removed before the popup is removed, so later shop notifications don't call
    /// into it.
    /// </summary>
    void Close()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Buy_success", BuySuccess);
            mModel.RemoveObserver("Equip_shop_buy_non_existent_equip", BuySuccess);
        }
        PopupManager.RemovePopup(gameObject);
    }

    void IsGoToShop(System.Object data = null)
    {
        // Only the YES answer opens the pay module and closes this popup.
        Alert.Show(XmlModel.GetLanguage("tavern_holy_water_shop_info"), XmlModel.GetLanguage("com_tips"), (int)Alert.AlertType.COM_YES_NO, null, (detail) =>
        {
            if (detail == (int)Alert.CloseEvent.YES)
            {
                ModuleManager.Show("Pay", false);
                Close();
            }
        });
    }
}
