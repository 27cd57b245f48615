/*
 * Holds market state and exchanges server messages for the weapon, trading and munitions stores.
 * The constructor binds six ids under group 7 to a response type and a handler. Each Request
 * method either answers at once from a cached field or pushes a message, and the matching Get
 * handler checks the result, stores the data and notifies observers by name. The weapon list, the
 * munitions list and trade are cached after the first good reply, so later opens skip the server.
 * isBuy records the last trade direction so the shared trade reply knows which notice to send.
 */
using UnityEngine;

public class MarketModel : Model
{
    public SocketManager mSocketManager;
    public PweaponListValue[] mMarketSale = null;
    public PmunitionValue[] mMunitionsSale = null;    

	/// <summary>
	/// Each id pair is registered with its response type and then its callback; the same pair is
	/// used later when pushing the outgoing message.
	/// </summary>
	public MarketModel() {
		mSocketManager = SocketManager.GetInstance();
        mSocketManager.RegisterProtocol(7, 1, typeof(PresultWeaponListValue));
        mSocketManager.RegisterCallback(7, 1, GetMarketViewInfo, true);
        mSocketManager.RegisterProtocol(7, 2, typeof(ActionResult));
        mSocketManager.RegisterCallback(7, 2, GetBuyWeaponInfo, true);
        mSocketManager.RegisterProtocol(7, 3, typeof(PresultTradeValue));
        mSocketManager.RegisterCallback(7, 3, GetTradeStoreViewInfo, true);
        mSocketManager.RegisterProtocol(7, 4, typeof(ActionResult));
        mSocketManager.RegisterCallback(7, 4, GetBuyTradeInfo, true);
        mSocketManager.RegisterProtocol(7, 5, typeof(PresultMunitionListValue));
        mSocketManager.RegisterCallback(7, 5, GetMunitionsStoreViewInfo, true);
        mSocketManager.RegisterProtocol(7, 6, typeof(PresultMunitionListValue));
        mSocketManager.RegisterCallback(7, 6, GetChangeMunitionsStoreViewInfo, true);
	}

	public void RequestOpenMarketView() {

	    // A non-null cache notifies synchronously, so a view must add its observer before calling
	    // this.
	    if (mMarketSale!=null)
	    {
            NotifyAnObserver("openWeaponView", mMarketSale);
		}else
		{
            mSocketManager.PushMessage(7, 1, null);
		}
	}
    public void GetMarketViewInfo(ASObject response, ASObject request)
    {
        PresultWeaponListValue mWeaponValue = response["data"] as PresultWeaponListValue;
        // Only a passing result fills the cache and notifies; a failing one leaves mMarketSale as
        // it was and no observer hears anything.
        if (ActionResult.Check(mWeaponValue.actionResult, false, true))
        {
            mMarketSale = mWeaponValue.listvo;
            NotifyAnObserver("openWeaponView", mWeaponValue.listvo);
        }
    }

    public void RequestOnBuyWeapon(int id)
    {
        ASObject data = new ASObject();
        data["item_id"] = id;
        // Each purchase request asks for exactly one unit.
        data["num"] = 1;
        mSocketManager.PushMessage(7, 2, data);
    }

    public void GetBuyWeaponInfo(ASObject response, ASObject request)
    {
        ActionResult mActionResult = response["data"] as ActionResult;
        if (ActionResult.Check(mActionResult, false, false))
        {
            LabelAlert.Show(XmlModel.GetLanguage("marker_buysuccess"));
            NotifyAnObserver("buy_weapons_success", null);
        }
        else
        {
            // On failure msg is split on '_' and its first two parts decide the outcome: "100_12"
            // sends "Buy_equip_no_gold" for an observer to handle, and any other pair is shown as
            // a language key rebuilt from those two parts.
            string[] strTip = mActionResult.msg.Split('_');
            if (strTip[0].Equals("100") && strTip[1].Equals("12"))
            {
                NotifyAnObserver("Buy_equip_no_gold", null);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage(strTip[0] + "_" + strTip[1]));
            }
        }
    }

    public void RequestOpenTradeStoreView(){
        //trade!=-1,商店只开启一次
        if (this.trade!=-1)
        {
            NotifyAnObserver("openTradingView", trade);
        }
        else
        {
            mSocketManager.PushMessage(7, 3, null);
        }
            
    }
    
    public void GetTradeStoreViewInfo(ASObject response, ASObject request)
    {
        PresultTradeValue mTradeValue = response["data"] as PresultTradeValue;
        if (ActionResult.Check(mTradeValue.actionResult, false, true))
        {
            this.trade = mTradeValue.trade;
            NotifyAnObserver("openTradingView", trade);
        }

    }

    /// <summary>
    /// -1 means no trade value has arrived yet; once set, RequestOpenTradeStoreView serves it
    /// without a server call. The trading controller adds each bought amount to it, so the cached
    /// value keeps up with purchases.
    /// </summary>
    public int trade=-1;
    /// <summary>
    /// Set by every trade request; the trading controller passes 1 for buy and 2 for sale, and
    /// GetBuyTradeInfo reads it when the reply comes.
    /// </summary>
    public int isBuy = 0;
	public void RequestOnBuyTrade(int type , int num) {
        this.isBuy = type;
        ASObject data = new ASObject();
        data["type"] = type;
	    data["num"] = num;
        mSocketManager.PushMessage(7, 4, data);
	}
    public void GetBuyTradeInfo(ASObject response, ASObject request)
    {
        ActionResult mActionResult = response["data"] as ActionResult;
        if (ActionResult.Check(mActionResult, false, true))
        {
            LabelAlert.Show(XmlModel.GetLanguage(mActionResult.msg));
            // Only 1 counts as a buy; any other value is reported as a sale.
            if (isBuy == 1)
            {
                NotifyAnObserver("buyResourcesSuccess", null);
            }
            else
            { 
                NotifyAnObserver("saleResourcesSuccess", null);
            }
        }
    }

    /// <summary>
    /// Same cache-or-request pattern as RequestOpenMarketView, keyed on mMunitionsSale.
    /// </summary>
    public void RequestOpenMunitionsStoreView() {
        if (mMunitionsSale!=null)
        {
            NotifyAnObserver("openArmsView", mMunitionsSale);
		}else
		{
			mSocketManager.PushMessage(7, 5, null);
		}
	}
    public void GetMunitionsStoreViewInfo(ASObject response, ASObject request)
    {
        PresultMunitionListValue mMunitionsValue = response["data"] as PresultMunitionListValue;
       
        if (ActionResult.Check(mMunitionsValue.actionResult, false, true))
        {
            mMunitionsSale = mMunitionsValue.listvo;
            NotifyAnObserver("openArmsView", mMunitionsSale);
          
        }
    }

	public void RequestOnExchangeMunitions(MarketArmsItemValue value , int num) {
        ASObject data = new ASObject();
        // Only item_id from the wrapped value goes to the server; the list position and highlight
        // flag stay on the client.
        data["item_id"] = value.value.item_id;
        data["num"] = num;
        mSocketManager.PushMessage(7, 6, data);
    }

    /// <summary>
    /// An exchange reply carries a full munitions list, which replaces the cache and is rebroadcast
    /// as "openArmsView", so an open arms list rebuilds before the result message is shown.
    /// </summary>
    public void GetChangeMunitionsStoreViewInfo(ASObject response, ASObject request)
    {
        PresultMunitionListValue mMunitionsValue = response["data"] as PresultMunitionListValue;
        if (ActionResult.Check(mMunitionsValue.actionResult, false, true))
        {
            mMunitionsSale = mMunitionsValue.listvo;
            NotifyAnObserver("openArmsView", mMunitionsSale);
            LabelAlert.Show(XmlModel.GetLanguage(mMunitionsValue.actionResult.msg));
           
        }
    }

}
