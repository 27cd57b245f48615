/*
 * Lists the arena shop and keeps the displayed point balance and purchase limits current. Start
 * subscribes to ArenaModel, sets up the tiled list and calls OpenArenaShop. The
 * "open_arean_shop_view" notification passes an AthleticsShopValue to UpdateData. UpdateData
 * indexes the goods by place, shows the points, and lists every XmlFighterShop row with its limit
 * filled in. Clicking a row opens ArenaShopInfoPopup. A successful purchase subtracts the spent
 * points, stores the new balance in the model and lowers the remaining limit of the row last
 * clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaShopPopup : UIAutoCommitBehaviour
{
    private ArenaModel mModel;
    private UIListLayoutTiled mUIListContent;
    private ListCollection mListCollection;
    private AthleticsShopValue mViewValue;
    private XmlFighterShop itemValue;

    private UILabel mLblTitle;
    private UIButton mBtnClose;
    private UILabel mLblPoint;

    /// <summary>
    /// Keyed by the goods' place, which UpdateData matches against each shop row's shop_place.
    /// </summary>
    private Dictionary<int, AthleticsGoodsValue> mItemLimitBuyEquip = new Dictionary<int, AthleticsGoodsValue>();     // 道具限购数量

    public static void Show(Transform parent = null)
    {
        GameObject prefab = AssetManager.LoadAtModule("ArenaShopPopup", "Arena");
        GameObject go = (GameObject)(Instantiate(prefab));
        PopupManager.AddPopup(go, true, false, parent);
    }
   
    protected override void Start()
    {
        mModel = ModelManager.GetModel<ArenaModel>();
        mModel.AddObserver("open_arean_shop_view", new NotificationObserver(UpdateData));
        mModel.AddObserver("buy_arean_shop_equip_success", new NotificationObserver(BuySuccess));

        mUIListContent = UnityHelper.GetObject(transform, "ScrollView/ListLayoutTiled").GetComponent<UIListLayoutTiled>();
        mUIListContent.ItemRenderer = AssetManager.LoadAtModule("ArenaShopItemRender", "Arena");
        mUIListContent.DataProvider = null;
        mUIListContent.EventHandler = OnClickUIList;

        mLblTitle = UnityHelper.GetLabel(transform, "Title/Label");
        mLblTitle.text = XmlModel.GetLanguage("arena_shop_title");

        mBtnClose = UnityHelper.GetButton(transform, "ButtonClose");
        EventDelegate.Add(mBtnClose.onClick, OnClose);

        mLblPoint = UnityHelper.GetLabel(transform, "Botton/LabelPoint");

        mModel.OpenArenaShop();
    }

    /// <summary>
    /// mModel is set in Start, so the observers are removed only if Start ran.
    /// </summary>
    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("open_arean_shop_view", new NotificationObserver(UpdateData));
            mModel.RemoveObserver("buy_arean_shop_equip_success", new NotificationObserver(BuySuccess));
        }
    }

    private void UpdateData(object data)
    {
        mViewValue = data as AthleticsShopValue;

        mItemLimitBuyEquip.Clear();
        for (int i = 0; i < mViewValue.goods.Length; i ++)
        {
            // Dictionary.Add throws if two goods share a place.
            mItemLimitBuyEquip.Add(mViewValue.goods[i].place,mViewValue.goods[i]);
        }

        mLblPoint.text = mViewValue.points.ToString();

        mListCollection = new ListCollection();
        ArrayList xmlShopList = XmlModel.GetAll("XmlFighterShop");
        foreach (XmlFighterShop value in xmlShopList)
        {
            // The limit is rewritten on every refresh. Rows without a matching goods entry get -1,
            // which ArenaShopInfoPopup treats as unlimited.
            if (mItemLimitBuyEquip.ContainsKey(value.shop_place))
            {
                value.alliance_limit = mItemLimitBuyEquip[value.shop_place].num;
            }
            else
            {
                value.alliance_limit = -1;
            }
            mListCollection.Add(value);
        }

        mUIListContent.DataProvider = mListCollection;       
    }

    private void OnClickUIList(string type, object data)
    {
        itemValue = data as XmlFighterShop;
        ArenaShopInfoPopup.Show(itemValue);
    }

    private void BuySuccess(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("shop_buysuccess"), null, 1.5f, 888);
        // The notification data is read as the number of points spent.
        mViewValue.points -= (int)data;
        mModel.mAreanShopPointNum = mViewValue.points;
        UITweenNumber.Begin(mLblPoint, mViewValue.points, 0.5f, string.Empty, true, null);
        // itemValue is the row last clicked in OnClickUIList. Unlimited rows (-1) are left
        // unchanged, and only that row is redrawn.
        if (itemValue.alliance_limit != -1)
        {
            itemValue.alliance_limit --;
        }
        mUIListContent.DataProvider.UpdateItem(itemValue);
    }
    
    private void OnClose()
    {
        AudioManager.PlayCloseSound();
        Close();
    }

    private void Close()
    {
        PopupManager.RemovePopup(gameObject, true);
    }
}
