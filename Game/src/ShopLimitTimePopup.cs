/*
 * Popup describing one limited-time discount item: its name, level cap, main attribute for its
 * slot, description, list price and discounted price, with a buy button. Show instantiates the
 * prefab, registers it with PopupManager and then sets mEquipValue, which Start later reads
 * through CommitData. Buying compares the gold balance with the price shown on the button. It then
 * either sends the purchase through ShopModel or offers to open the Pay module. A successful
 * purchase, or one rejected as 18_4 or 18_5, closes the popup, and Close removes both observers.
 */
using UnityEngine;

public class ShopLimitTimePopup : UIAutoCommitBehaviour
{
    public LimitStoreItemValue mEquipValue;

    private ShopModel mModel;

    private UIItemItemRenderer mItemRenderer;

    private UILabel mLblName;
    private UILabel mLblLevelCapNum;
    private UILabel mLblLevelCap;
    private UILabel mLblEquipAttributeNum;
    private UILabel mLblEquipAttribute;
    private UILabel mLblInfo;

    private UIButton mBtnBuy;
    private UILabel mLblBtnBuy;

    private UILabel mLblUnitPriceNum;
    private UISprite mSprUnitPriceLine;

    private UIButton mBtnClose;

    private UILabel mLblLv;
    private UILabel mLblQuality;

    public static void Show(LimitStoreItemValue itemValue, Transform parent = null)
    {
        GameObject popup = AssetManager.LoadAtModule("ShopLimitedTimeInfoPopup", "Shop");
        GameObject nPopup = GameObject.Instantiate(popup) as GameObject;
        ShopLimitTimePopup comp = nPopup.GetComponent<ShopLimitTimePopup>();
        PopupManager.AddPopup(nPopup, true, false, parent);

        // This is assigned after Instantiate and AddPopup. It still reaches CommitData because
        // Unity calls Start later, not during Instantiate.
        comp.mEquipValue = itemValue;
    }

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ShopModel>();
        mModel.AddObserver("Buy_success", BuySuccess);
        // Both notifications route to BuySuccess, which only closes the popup.
        mModel.AddObserver("Limited_shop_buy_non_existent_equip", BuySuccess);

        mItemRenderer = UnityHelper.GetObject(this.transform, "ItemItemRender").GetComponent<UIItemItemRenderer>();
        // Tapping the item icon opens the description popup for whichever item the popup currently
        // holds.
        mItemRenderer.eventHandler = (t, o) =>
        {
            ItemDescPopup.Show(mEquipValue.item_id);
        };

        mLblName = UnityHelper.GetLabel(this.transform, "Info/LabelName");
        mLblLevelCapNum = UnityHelper.GetLabel(this.transform, "Info/LabelLevelCap");
        mLblLevelCap = UnityHelper.GetLabel(this.mLblLevelCapNum, "Label");
        mLblEquipAttributeNum = UnityHelper.GetLabel(this.transform, "Info/Label");
        mLblEquipAttribute = UnityHelper.GetLabel(this.mLblEquipAttributeNum, "Label");
        mLblInfo = UnityHelper.GetLabel(this.transform, "Info/LabelInfo");

        mBtnBuy = UnityHelper.GetButton(this.transform, "Button");
        EventDelegate.Add(this.mBtnBuy.onClick, this.OnButtonBuy);
        mLblBtnBuy = UnityHelper.GetLabel(this.mBtnBuy, "Label");

        mLblUnitPriceNum = UnityHelper.GetLabel(this.transform, "Label");
        mSprUnitPriceLine = UnityHelper.GetSprite(this.mLblUnitPriceNum, "Line");

        mBtnClose = UnityHelper.GetButton(this.transform, "ButtonClose");
        EventDelegate.Add(this.mBtnClose.onClick, this.OnBtnClose);

        mLblLv = UnityHelper.GetLabel(this.transform, "LabelLv");
        mLblQuality = UnityHelper.GetLabel(this.transform, "LabelQuality");

        CommitData();
    }

    protected override void CommitData()
    {
        XmlEquip mEquipXML = XmlModel.Get<XmlEquip>(mEquipValue.item_id);
        // The renderer's data is a comma-separated string built from the config's item_id between
        // two fixed fields.
        mItemRenderer.Data = "7," + mEquipXML.item_id + ",1";
        mLblName.text = mEquipXML.item_name;
        mLblLevelCapNum.text = "Lv." + mEquipXML.limit_lv.ToString();
        mLblLevelCap.text = XmlModel.GetLanguage("shop_limitlv");

        // The attribute row depends on place. Place 1 shows equip_phy_att, or equip_magic_att when
        // that is 0. Place 2 shows equip_phy_def, 4 shows equip_magic_def and 3 shows equip_hp.
        // Any other place leaves both labels as the prefab set them.
        if (mEquipXML.place == 1)
        {
            if (mEquipXML.equip_phy_att != 0)
            {
                mLblEquipAttributeNum.text = mEquipXML.equip_phy_att.ToString();
                mLblEquipAttribute.text = XmlModel.GetLanguage("shop_phyatt");
            }
            else
            {
                mLblEquipAttributeNum.text = mEquipXML.equip_magic_att.ToString();
                mLblEquipAttribute.text = XmlModel.GetLanguage("shop_magicatt");
            }
        }

        if (mEquipXML.place == 2)
        {
            mLblEquipAttributeNum.text = mEquipXML.equip_phy_def.ToString();
            mLblEquipAttribute.text = XmlModel.GetLanguage("shop_phydef");
        }

        if (mEquipXML.place == 4)
        {
            mLblEquipAttributeNum.text = mEquipXML.equip_magic_def.ToString();
            mLblEquipAttribute.text = XmlModel.GetLanguage("shop_magicdef");
        }

        if (mEquipXML.place == 3)
        {
            mLblEquipAttributeNum.text = mEquipXML.equip_hp.ToString();
            mLblEquipAttribute.text = XmlModel.GetLanguage("shop_troops");
        }


        mLblInfo.text = mEquipXML.description;

        // For item_type 1, the level and coloured quality are filled in; quality_id indexes
        // ColorConfig.QulityStr and "[-]" closes the colour tag. Otherwise the level-cap label
        // moves down by its own height and the attribute row is hidden.
        if (mEquipXML.item_type == 1)
        {
            mLblLv.text = "Lv.1";
            mLblQuality.text = ColorConfig.QulityStr[mEquipXML.quality_id] + mEquipXML.quality + "[-]";
        }
        else
        {
            mLblLevelCapNum.transform.localPosition = new Vector3(mLblLevelCapNum.transform.localPosition.x, mLblLevelCapNum.transform.localPosition.y - mLblLevelCapNum.localSize.y);
            mLblEquipAttributeNum.gameObject.SetActive(false);
        }

        // The price comes from the shop config, keyed by the same item_id as the equipment config.
        XmlShop ShopXML = XmlModel.Get<XmlShop>(mEquipValue.item_id);

        mLblUnitPriceNum.text = ShopXML.cost.ToString();
        // The strike line is sized to the price text's width plus 60 and keeps its own height.
        mSprUnitPriceLine.SetDimensions((int)mLblUnitPriceNum.localSize.x + 60, (int)mSprUnitPriceLine.localSize.y);

        // The button shows the discounted price, where discount is a percentage of cost, rounded
        // up. For example, cost 199 at discount 95 gives 189.05, shown as 190.
        mLblBtnBuy.text = (Mathf.Ceil((float)ShopXML.cost * mEquipValue.discount / 100.0f)).ToString();
    }

    private void OnButtonBuy()
    {
        AudioManager.PlayButtonSound();

        // The check parses the button label, so it compares the balance against exactly the
        // rounded price shown.
        if (GlobalModel.GetUser().gold >= int.Parse(this.mLblBtnBuy.text))
        {
            mModel.BuyLimitedTimeGoods(mEquipValue.item_id, 1);
        }
        else
        {
            IsGoToShop();
        }
    }

    private void OnBtnClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    /// <summary>
    /// Observers are removed here, before PopupManager removes the popup's object.
    /// </summary>
    private void Close()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("Buy_success", BuySuccess);
            mModel.RemoveObserver("Limited_shop_buy_non_existent_equip", BuySuccess);
        }

        PopupManager.RemovePopup(this.gameObject, true);
    }

    private void BuySuccess(object data)
    {
        Close();
    }

    private void IsGoToShop(object data = null)
    {
        // Only an answer of 1 opens Pay and closes the popup; any other answer leaves the popup
        // open.
        Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"), AlertType.YESNO, null, (int detail) =>
        {
            if (detail == 1)
            {
                ModuleManager.Show("Pay", false);
                Close();
            }
        });
    }
}
