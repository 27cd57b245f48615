/*
 * Shows the extra shop's weapon list and lets the player pick one weapon and buy it with silver.
 * Start wires up the UI, subscribes to three MarketModel notifications and only then asks the
 * model to open the view. The "openWeaponView" reply lands in UpdateData, which filters the
 * weapons by a building level, fills the tiled list, briefly shows a blocking panel and selects an
 * initial entry. OnClickItem keeps mChoiceEquip as the chosen entry and fills in the description,
 * icon and price, and OnBtnBuy reads them. When silver is short, IsGoToShop opens the resource
 * popup, and after that popup or a successful purchase the currency labels are refreshed.
 */
using UnityEngine;

public class MarketWeaponController : Controller
{
    private MarketModel mModel;
    private CityModel mCityModel;
    private UIItemItemRenderer mItemIcon;
    private UIButton mBtn;
    private UILabel mLblBtnName;
    private UIListLayoutTiled mListContent;
    /// <summary>
    /// Rebuilt on every UpdateData call; it holds only the weapons that pass the level filter, and
    /// each entry's price is kept in tid.
    /// </summary>
    private ListCollection mWeaponCollection;
   private UILabel mLblGoldNum;

   private UISprite mSprGold;
    #region 额外商店购买武器根据策划配置表

    private GameObject mWinLock;                    // 锁定屏幕,防止数据刷新之前被玩家点击导致出错
    /// <summary>
    /// This is the full list as received, including weapons the level filter hides, and OnBtnBuy
    /// looks prices up here.
    /// </summary>
    private PweaponListValue[] mListWeapon;         // 武器列表
    /// <summary>
    /// Set by OnClickItem, which unselects the previous choice before replacing it.
    /// </summary>
    private ItemValue mChoiceEquip;                 // 当前选中的武器

    #endregion 额外商店购买武器根据策划配置表

    #region 商店购买武器界面修改

    private UILabel mLblGold;                       // 金币
    private UILabel mLblDiamond;                    // 钻石
    private ItemDescView mItemDesc;                 // 装备属性描述
    #endregion

    protected override void Start()
    {
        base.Start();
        mModel = ModelManager.GetModel<MarketModel>();
        mModel.AddObserver("openWeaponView", UpdateData);
        mModel.AddObserver("Buy_equip_no_gold", IsGoToShop);
        mModel.AddObserver("buy_weapons_success", UpdateGoldAndDiamondNumber);
        mCityModel = ModelManager.GetModel<CityModel>();

        #region 额外商店购买武器界面修改

        mItemIcon = UnityHelper.GetObject(transform, "ItemDescView/ItemItemRender").GetComponent<UIItemItemRenderer>();
        // Hidden until OnClickItem gives it an item to show.
        mItemIcon.gameObject.SetActive(false);

        #endregion

        mListContent = UnityHelper.GetObject(transform, "ScrollView/ListContent").GetComponent<UIListLayoutTiled>();
        mListContent.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
        mListContent.EventHandler = OnClickItem;
        // Stays empty until the model's reply reaches UpdateData.
        mListContent.DataProvider = null;

        mBtn = UnityHelper.GetButton(transform, "Button");
        EventDelegate.Add(mBtn.onClick, OnBtnBuy);
        mLblBtnName = UnityHelper.GetLabel(mBtn, "Lbl");
        mLblBtnName.text = XmlModel.GetLanguage("marker_buy");
        mLblGoldNum = UnityHelper.GetLabel(transform,"Button/LblGoldNum");
        mSprGold = UnityHelper.GetSprite(transform, "Button/SprGold");
        // Stays disabled until an entry is chosen, because OnBtnBuy reads mChoiceEquip.
        mBtn.isEnabled = false;

        #region 额外商店购买武器根据策划配置表

        // Panel that covers the window while the list builds; UpdateData shows it and the
        // IsWinLock timer hides it.
        mWinLock = UnityHelper.GetObject(transform, "Panel");

        #endregion 额外商店购买武器根据策划配置表

        #region 商店购买武器界面修改

        mLblGold = UnityHelper.GetLabel(transform, "Bottom/LabelGold");
        mLblDiamond = UnityHelper.GetLabel(transform, "Bottom/LabelDiamond");
        mItemDesc = UnityHelper.GetObject(transform, "ItemDescView").GetComponent<ItemDescView>();
        mItemDesc.gameObject.SetActive(false);
        #endregion

        // Sent last, after the three observers are added and every widget that UpdateData and
        // OnClickItem use has been found.
        mModel.RequestOpenMarketView();
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            // Removes the same three observers Start added.
            mModel.RemoveObserver("openWeaponView", UpdateData);

            #region 额外商店购买武器根据策划配置表

            mModel.RemoveObserver("Buy_equip_no_gold", IsGoToShop);
            mModel.RemoveObserver("buy_weapons_success", UpdateGoldAndDiamondNumber);

            #endregion 额外商店购买武器根据策划配置表
        }
        base.OnDestroy();
    }

    /// <summary>
    /// 更新数据显示
    /// </summary>
    /// <param name="data"></param>
    private void UpdateData(object data)
    {
        #region 额外商店购买武器根据策划配置表

        // The as cast gives null for anything that is not a PweaponListValue array.
        mListWeapon = data as PweaponListValue[];

        #endregion 额外商店购买武器根据策划配置表

        // Stays an empty ItemValue unless the first weapon in the received list passes the level
        // filter.
        ItemValue firstItem = new ItemValue();
        mWeaponCollection = new ListCollection();

        #region 额外商店武器购买列表赋值
        XmlEquip xmlTempEquipData;
        ItemValue tempItem;
        for (int i = 0; i < mListWeapon.Length; i++)
        {
            xmlTempEquipData = XmlModel.Get("XmlEquip", mListWeapon[i].item_id) as XmlEquip;
            // Only weapons whose limit_lv is at most the clv of building 22000009 are listed; e.g.
            // with clv 5, a weapon with limit_lv 5 is shown and one with limit_lv 6 is not.
            if (xmlTempEquipData.limit_lv <= mCityModel.GetBuildDataById(22000009).clv)
            {
                tempItem = new ItemValue();
                tempItem.item_id = mListWeapon[i].item_id;
                // The price travels in tid, which OnClickItem shows on the buy button.
                tempItem.tid = mListWeapon[i].cost;
                tempItem.num = 1;
                mWeaponCollection.Add(tempItem);
                if (i == 0)
                {
                    firstItem = tempItem;
                }
            }
        }
        #endregion 额外商店武器购买列表赋值

        mListContent.DataProvider = mWeaponCollection;
        mListContent.InvalidAnimateNow(1);

        #region 额外商店购买武器根据策划配置表

        mWinLock.gameObject.SetActive(true);
        // num is the smaller of columnLimit and the item count, then reduced to 0 or 1 for the
        // lock delay; e.g. 5 items give 5/4 + 5%4 = 2.25 > 1, so 1 and a 0.6 s delay, while 4
        // items give 1 + 0 = 1, so 0, and no items also give 0.
        int num = mListContent.columnLimit <= mWeaponCollection.Count ? mListContent.columnLimit : mWeaponCollection.Count;
        num = ((num / 4f + num % 4) > 1) ? 1 : 0;
        // IsWinLock runs once, after num * 0.6 seconds, to hide the panel.
        UpdateManager.GetInstance().AddTimerHandler(IsWinLock, num * 0.6f, 1);

        #endregion 额外商店购买武器根据策划配置表

        // Selecting firstItem fills in the description, icon and price and enables the buy button.
        OnClickItem(null, firstItem);

        #region 商店界面升级

        UpdateGoldAndDiamondNumber();

        mItemDesc.gameObject.SetActive(true);
        #endregion

    }

    #region 额外商店购买武器根据策划配置表

    /// 锁屏控制武器界面排版创建物体时间
    private void IsWinLock()
    {
        mWinLock.gameObject.SetActive(false);
    }

    #endregion 额外商店购买武器根据策划配置表


    /// <summary>
    /// 购买武器
    /// </summary>
    private void OnBtnBuy()
    {
        AudioManager.PlayButtonSound();

        #region 额外商店购买武器根据策划配置表

        // The price is looked up by item_id in the full received list; the first match decides and
        // the loop stops there.
        for (int i = 0; i < mListWeapon.Length; i++)
        {
            if (mListWeapon[i].item_id == mChoiceEquip.item_id)
            {
                // If the user's silver is below the price, the popup gets the price; otherwise the
                // purchase request goes to the model.
                if (mListWeapon[i].cost > GlobalModel.GetUser().silver)
                {
                    IsGoToShop(mListWeapon[i].cost);
                }
                else
                {
                    mModel.RequestOnBuyWeapon(mChoiceEquip.item_id);
                }
                break;
            }
        }
        #endregion 额外商店购买武器根据策划配置表

    }

    /// <summary>
    /// 选择武器列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnClickItem(string type, object data)
    {
        AudioManager.PlaySound("switch_interface");
        // The previous entry is unselected and redrawn before mChoiceEquip is replaced.
        if (mChoiceEquip != null && mChoiceEquip.isSelect)
        {
            mChoiceEquip.isSelect = false;
            mListContent.DataProvider.UpdateItem(mChoiceEquip);
        }
        mChoiceEquip = data as ItemValue;
        mChoiceEquip.isSelect = true;

        #region 额外商店处理new图标显示

        // Choosing an entry clears its new marker.
        mChoiceEquip.isNew = false;
        #endregion 额外商店处理new图标显示


        mListContent.DataProvider.UpdateItem(mChoiceEquip);
        mBtn.isEnabled = true;

        #region 商店界面升级

        mItemDesc.SetData(mChoiceEquip.item_id, 0);

        mItemIcon.gameObject.SetActive(true);
        mItemIcon.Data = "7," + mChoiceEquip.item_id + ",1";

        mLblGoldNum.text = mChoiceEquip.tid.ToString();
        mSprGold.gameObject.SetActive(true);
        // The coin sprite is placed 5 units left of the label's x minus half its width, at the
        // label's y; e.g. a label at x 100 that is 40 wide puts the sprite at x 75.
        mSprGold.transform.localPosition = new Vector3(mLblGoldNum.transform.localPosition.x - mLblGoldNum.localSize.x / 2 - 5, mLblGoldNum.transform.localPosition.y, 1);
        #endregion 商店界面升级
    }

    #region 额外商店购买武器根据策划配置表

    /// 是否跳转到商店(data:需要消耗的金币数量)
    private void IsGoToShop(object data = null)
    {
        // A boxed int price is unboxed and passed to the popup, and with no data the popup gets 0;
        // both the Buy_equip_no_gold observer and OnBtnBuy call this.
        int silver = data != null ? (int)data : 0;
        if (data != null)
        {
            BigMapResourceUsePopup.Show(OpenType.Gold, eventHandler, 33, silver, 5);
        }
        else
        {
            BigMapResourceUsePopup.Show(OpenType.Gold, eventHandler, 33, 0, 5);
        }
    }

    /// <summary>
    /// Popup callback: whatever it reports, the currency labels are refreshed.
    /// </summary>
    private void eventHandler(string type, object data)
    {
        UpdateGoldAndDiamondNumber();
    }

    #endregion 额外商店购买武器根据策划配置表

    #region 商店购买武器界面修改

    ///<summary>
    /// 更新钻石和金币数量
    ///</summary>

    private void UpdateGoldAndDiamondNumber(object data = null)
    {
        // The user's silver counts up into mLblGold over 0.5 s, while mLblDiamond is set at once
        // to the user's gold.
        UITweenNumber.Begin(mLblGold, GlobalModel.GetUser().silver, 0.5f);
       mLblDiamond.text = GlobalModel.GetUser().gold.ToString();
    }


    #endregion
}
