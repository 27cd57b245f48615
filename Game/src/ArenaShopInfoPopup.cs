/*
 * Popup for buying one arena shop entry, paid with arena points. Show sets mEquipValue right after
 * instantiating, and Unity runs Start later, so Start and CommitData can read it. CommitData
 * branches on the equip's item_type. Type 3 gets a quantity chooser whose add, subtract and slider
 * controls all route through UpdateLblBuyNum. Type 1 is bought one at a time and shows its main
 * stat instead of a price. Buying sends the entry, quantity and total cost to ArenaModel. The
 * "buy_arean_shop_equip_success" notification closes the popup.
 */
using UnityEngine;


public class ArenaShopInfoPopup : UIAutoCommitBehaviour
{
    /// <summary>
    /// Assigned by Show. Its alliance_limit is -1 for no purchase limit, otherwise it holds the
    /// remaining purchase count.
    /// </summary>
    public XmlFighterShop mEquipValue;
    
    private ArenaModel mModel;

    private UIItemItemRenderer mItemEquip;
    private UILabel mLblName;
    private UILabel mLblLimitLvNum;
    private UILabel mLblLimitLv;
    private UILabel mLblUnitPriceNum;
    private UILabel mLblUnitPrice;
    private UILabel mLblEquipInfo;
    private UIButton mBtnAddBuyEquipNum;
    private UIButton mBtnSubBuyEquipNum;
    private UILabel mLblBuyNum;
    private UIButton mButtonBuyEquip;
    private UILabel mLblCostNum;
    private UIButton mBtnClose;
    private UISlider mSlider;
    private UISprite mSprIcon;

    /// <summary>
    /// Unit price, chosen quantity, and the highest quantity the chooser allows.
    /// </summary>
    private int mEquipCost = 0;
    private int mBuyNum = 0;
    private int mBuyCountNum = 0;

    public static void Show(XmlFighterShop itemValue, Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("ArenaShopInfoPopup", "Arena");
        GameObject go = (GameObject)(Instantiate(prefab));
        ArenaShopInfoPopup arenaShopInfoPopup = go.GetComponent<ArenaShopInfoPopup>();

        PopupManager.AddPopup(go, true, false, parent);
        
        arenaShopInfoPopup.mEquipValue = itemValue;     
    }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();
        mModel.AddObserver("buy_arean_shop_equip_success", new NotificationObserver(BuySuccess));

        mItemEquip = UnityHelper.GetObject(transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        mItemEquip.eventHandler = delegate(string type, object obj)
        {
            ItemDescPopup.Show(mEquipValue.item_id, null, 1);
        };
        mLblName = UnityHelper.GetLabel(transform, "Info/LblName");
        mLblLimitLvNum = UnityHelper.GetLabel(transform, "Info/LblLimitLvNum");
        mLblLimitLv = UnityHelper.GetLabel(mLblLimitLvNum.transform, "LabelLimitLv");
        mLblLimitLv.text = XmlModel.GetLanguage("shop_use_lv");
        mLblUnitPriceNum = UnityHelper.GetLabel(transform, "Info/LblUnitPriceNum");
        mLblUnitPrice = UnityHelper.GetLabel(mLblUnitPriceNum.transform, "LabelUnitPrice");
        mLblUnitPrice.text = XmlModel.GetLanguage("shop_equip_cost");

        mSprIcon = UnityHelper.GetSprite(mLblUnitPriceNum.transform, "SprGold");

        mLblEquipInfo = UnityHelper.GetLabel(transform, "Info/LblInfo");
        mBtnAddBuyEquipNum = UnityHelper.GetButton(transform, "BtnAdd");
        mBtnSubBuyEquipNum = UnityHelper.GetButton(transform, "BtnSub");
        mLblBuyNum = UnityHelper.GetLabel(transform, "Slider/Label");
        mButtonBuyEquip = UnityHelper.GetButton(transform, "BtnBuy");
        EventDelegate.Add(mButtonBuyEquip.onClick, OnButtonBuy);
        // Starts disabled. It is enabled later by UpdateLblBuyNum when the quantity is positive,
        // or, for single items, when the player has enough points.
        mButtonBuyEquip.isEnabled = false;
        mLblCostNum = UnityHelper.GetLabel(transform, "BtnBuy/Lbl");
        mBtnClose = UnityHelper.GetButton(transform, "BtnClose");

        EventDelegate.Add(mBtnAddBuyEquipNum.onClick, OnAdd);
        EventDelegate.Add(mBtnSubBuyEquipNum.onClick, OnSub);
        EventDelegate.Add(mBtnClose.onClick, Close);

        mSlider = UnityHelper.GetObject(transform, "Slider").GetComponent<UISlider>();
        EventDelegate.Add(mSlider.onChange, OnClickSlider);

        CommitData();
    }

    protected override void CommitData()
    {
        XmlEquip xmlEquip = XmlModel.Get("XmlEquip", mEquipValue.item_id) as XmlEquip;
        // Item types other than 3 and 1 leave every control at its prefab state and the buy button
        // disabled.
        if (xmlEquip.item_type == 3)
        {
            ShowEquipInfo();
            initBuyCountNum();
        }
        else if (xmlEquip.item_type == 1)
        {
            mBtnAddBuyEquipNum.gameObject.SetActive(false);
            mBtnSubBuyEquipNum.gameObject.SetActive(false);
            mSlider.gameObject.SetActive(false);
            mBuyNum = 1;
            mEquipCost = mEquipValue.sale_price;
            // A single item is enabled only when the current arena points cover its sale price.
            mButtonBuyEquip.isEnabled = mModel.mAreanShopPointNum >= mEquipValue.sale_price;

            mLblName.text = xmlEquip.item_name;
            mLblLimitLvNum.text = "Lv." + xmlEquip.limit_lv;
            mItemEquip.Data = "7," + xmlEquip.item_id + ",1";
            mLblEquipInfo.text = xmlEquip.description;
            mLblCostNum.text = mEquipValue.sale_price.ToString();

            // For single items, the unit-price label pair is reused for the stat that matches the
            // equip's place. Place 1 shows physical attack, or magic attack when physical attack
            // is 0. Place 2 shows physical defence, 4 shows magic defence and 3 shows HP under the
            // troops caption. The currency icon is hidden because no price is shown there.
            if (xmlEquip.place == 1)
            {
                if (xmlEquip.equip_phy_att != 0)
                {
                    mLblUnitPriceNum.text = xmlEquip.equip_phy_att.ToString();
                    mLblUnitPrice.text = XmlModel.GetLanguage("shop_phyatt");
                }
                else
                {
                    mLblUnitPriceNum.text = xmlEquip.equip_magic_att.ToString();
                    mLblUnitPrice.text = XmlModel.GetLanguage("shop_magicatt");
                }
            }
            if (xmlEquip.place == 2)
            {
                mLblUnitPriceNum.text = xmlEquip.equip_phy_def.ToString();
                mLblUnitPrice.text = XmlModel.GetLanguage("shop_phydef");
            }
            if (xmlEquip.place == 4)
            {
                mLblUnitPriceNum.text = xmlEquip.equip_magic_def.ToString();
                mLblUnitPrice.text = XmlModel.GetLanguage("shop_magicdef");
            }
            if (xmlEquip.place == 3)
            {
                mLblUnitPriceNum.text = xmlEquip.equip_hp.ToString();
                mLblUnitPrice.text = XmlModel.GetLanguage("shop_troops");
            }
            mSprIcon.gameObject.SetActive(false);
        }          
    }

    private void ShowEquipInfo()
    {
        // Unlike the type 1 branch, this shows the sale price in the unit-price label.
        XmlEquip xmlEquip = XmlModel.Get("XmlEquip", mEquipValue.item_id) as XmlEquip;
        mLblName.text = xmlEquip.item_name;
        mLblLimitLvNum.text = "Lv." + xmlEquip.limit_lv;
        mLblUnitPriceNum.text = mEquipValue.sale_price.ToString();
        mItemEquip.Data = "7," + xmlEquip.item_id + ",1";
        mLblEquipInfo.text = xmlEquip.description;
    }

    private void initBuyCountNum()
    {
        // The quantity starts at 0, so the buy button stays disabled until the player picks an
        // amount.
        mBuyNum = 0;
        mEquipCost = mEquipValue.sale_price;     
        // Quantity affordable with current points, capped at 99 and then at any purchase limit.
        // For example, 250 points at price 30 floors to 8, and a limit of 5 lowers it to 5.
        mBuyCountNum = Mathf.FloorToInt((float)mModel.mAreanShopPointNum / (float)mEquipCost);
        mBuyCountNum = mBuyCountNum <= 99 ? mBuyCountNum : 99;
        if (mEquipValue.alliance_limit != -1)
        {
            mBuyCountNum = mEquipValue.alliance_limit >= mBuyCountNum ? mBuyCountNum : mEquipValue.alliance_limit;
        }        
        // One slider step per whole quantity from 0 to the maximum. A maximum of 5 gives 6 steps.
        mSlider.numberOfSteps = mBuyCountNum + 1;
        UpdateLblBuyNum();
    }

    private void OnAdd()
    {
        AudioManager.PlayButtonSound();      
        // Add and subtract keep the quantity within 0 and mBuyCountNum.
        if (mBuyNum < mBuyCountNum)
        {
            mBuyNum ++;
        }
        UpdateLblBuyNum();
    }

    private void OnSub()
    {
        AudioManager.PlayButtonSound();      
        if (0 < mBuyNum)
        {
            mBuyNum --;
        }
        UpdateLblBuyNum();
    }

    private void UpdateLblBuyNum()
    {
        mLblBuyNum.text = mBuyNum + "/" + mBuyCountNum;
        mLblCostNum.text = (mBuyNum * mEquipCost).ToString();
        mButtonBuyEquip.isEnabled = (mBuyNum > 0);
        // When nothing can be bought the slider is pinned to 0 rather than dividing by zero.
        mSlider.value = (mBuyCountNum == 0) ? 0 : (float)mBuyNum / (float)mBuyCountNum;
    }

    private void OnClickSlider()
    {
        // Maps the slider fraction back to a quantity. With a maximum of 8, a value of 0.5 gives
        // 4. Setting the value in UpdateLblBuyNum can fire this handler again with the same
        // quantity.
        int mCount = Mathf.CeilToInt(mBuyCountNum * UIProgressBar.current.value);
        mBuyNum = mCount;
        UpdateLblBuyNum();
    }

    private void OnButtonBuy()
    {
        AudioManager.PlayButtonSound();
        // Sends the quantity and the total point cost together.
        mModel.BuyArenaShopEquip(mEquipValue, mBuyNum, mBuyNum * mEquipCost);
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

    private void Close()
    {
        // mModel is set only in Start, so the observer is removed only if Start has run.
        if (mModel != null)
        {
            mModel.RemoveObserver("buy_arean_shop_equip_success", new NotificationObserver(BuySuccess));
        }
        PopupManager.RemovePopup(gameObject, true);
    }
}
