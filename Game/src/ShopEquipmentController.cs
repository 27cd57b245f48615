/*
 * Shows the item shop's goods in a tiled list, tracks which entry is selected, and keeps the
 * currency labels and scroll-hint arrows current. Start subscribes to three notifications on the
 * shared ShopModel and then asks it for the goods. The model answers through
 * Open_equipment_shop_view, which rebuilds the list. A successful purchase refreshes the balances,
 * and a purchase rejected as 18_4 or 18_5 requests the list again. OnDestroy removes the same
 * three observers and clears the selection flag.
 */
using System;
using UnityEngine;

public class ShopEquipmentController : Controller
{
    private ShopModel mModel;

    private UIListLayoutTiled mListContent;
    private ListCollection mEquipmentCollection;
    private UIButton mBtnRecharge;

    private UILabel LblBtnLbl;
    private UILabel LblGoldNum;
    private UILabel LblDiamondNum;

    private ItemStoreItemValue mSelect;

    //提示上下滑动的标记
    private UISprite mListUp;
    private UISprite mListDown;
    private float mListPanelHeight;
    /// <summary>
    /// The parent's y offset that RefreshListPanelCuesArrow treats as the list's top. It is used
    /// both as the up-arrow threshold and as the base of the down-arrow limit.
    /// </summary>
    private float mTopNum = 250;

    protected override void Start()
    {
        mModel = ModelManager.GetModel<ShopModel>();
        mModel.AddObserver("Open_equipment_shop_view", UpdateData);
        mModel.AddObserver("Buy_success", BuySuccess);
        mModel.AddObserver("Equip_shop_buy_non_existent_equip", BuyNonExistentEquip);

        mListContent = UnityHelper.GetObject(this.transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtModule("ShopEquipmentItemRender", "Shop");
        mListContent.EventHandler = OnClickItem;
        mListContent.DataProvider = null;

        mBtnRecharge = UnityHelper.GetButton(this.transform, "Button");
        EventDelegate.Add(this.mBtnRecharge.onClick, OnBtnRecharge);

        LblBtnLbl = UnityHelper.GetLabel(this.transform, "Button/LblBtn");
        LblBtnLbl.text = XmlModel.GetLanguage("shop_recharge");

        LblGoldNum = UnityHelper.GetLabel(this.transform, "Gold/Label");
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();

        LblDiamondNum = UnityHelper.GetLabel(this.transform, "Diamond/Label");
        LblDiamondNum.text = GlobalModel.GetUser().gold.ToString();

        // The arrows are looked up here, before the goods request whose reply reaches ListArrow,
        // which uses them.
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
            // Clears the flag on the selected item value so it is not left marked when the view
            // closes.
            mSelect.isSelect = false;
        }

        base.OnDestroy();
    }

    private void UpdateData(object data)
    {
        ItemStoreItemValue[] list = data as ItemStoreItemValue[];

        if (list != null)
        {
            // Each reply builds a fresh collection that replaces the old one. A null or wrongly
            // typed payload leaves the current list untouched.
            mEquipmentCollection = new ListCollection();

            for (int i = 0; i < list.Length; i++)
            {
                mEquipmentCollection.Add(list[i]);
            }

            mListContent.DataProvider = mEquipmentCollection;

            ListArrow();
        }
    }

    private void BuySuccess(object data)
    {
        LblGoldNum.text = GlobalModel.GetUser().silver.ToString();
        // Silver is set at once, while the gold label animates to its new value over 0.5.
        UITweenNumber.Begin(LblDiamondNum, GlobalModel.GetUser().gold, 0.5f);
    }

    private void BuyNonExistentEquip(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage((string)data) + XmlModel.GetLanguage("shop_updata_list"), null, 1.5f, 888);
        mModel.OpenPropShopView();
    }

    private void OnClickItem(string type, object data)
    {
        AudioManager.PlaySound("switch_interface");

        // The previous item is unmarked and redrawn before the tapped one is marked, so only one
        // cell shows as selected.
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
        ModuleManager.Show("Pay");
    }

    private void initPanelCuesArrow()
    {
        mListUp = UnityHelper.GetSprite(this.transform, "Up");
        mListDown = UnityHelper.GetSprite(this.transform, "Down");
    }

    private void ListArrow()
    {
        // Content height is rows times cell height. For example, 10 items with columnLimit 3 give
        // ceil(3.33) = 4 rows, and with a cellHeight of 120 that is 480.
        mListPanelHeight = Mathf.Ceil(mListContent.DataProvider.Count * 1.0f / mListContent.columnLimit) * mListContent.cellHeight;
        // The down arrow appears only when the content is taller than the panel's view. The up
        // arrow starts hidden.
        mListDown.gameObject.SetActive(mListPanelHeight > mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y);
        mListUp.gameObject.SetActive(false);
        mListContent.transform.parent.GetComponent<UIScrollView>().onStoppedMoving = RefreshListPanelCuesArrow;
    }

    private void RefreshListPanelCuesArrow()
    {
        mListUp.gameObject.SetActive(mListContent.transform.parent.localPosition.y > mTopNum);
        // With a 480-high list and a 300-high view, the down arrow stays while the parent's y is
        // below 250 + 480 − 300 = 430. The up arrow shows once y passes 250.
        mListDown.gameObject.SetActive(mTopNum + mListPanelHeight - mListContent.transform.parent.GetComponent<UIPanel>().GetViewSize().y > mListContent.transform.parent.localPosition.y);
    }
}
