/*
 * Client side of the shop's socket traffic. Each request method pushes a message on a protocol
 * pair, and the callback registered for that pair in the constructor checks the result and
 * notifies observers by string key. It covers the limited-time discount shop (18/1, 18/2), the
 * item shop and its typed variants (18/3, 18/4), the resource shop (18/5, 18/6), activity packages
 * (26/33) and pushed package rewards (100/131). State shared across views lives here: the cached
 * discount list and the server hour it was fetched in, the recharged package ids, the per-activity
 * package results, and the shop navigation tip with its throttle time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopModel : Model
{
    /// <summary>
    /// The "type" of BuyShopGoods: what kind of goods is bought.
    /// </summary>
    public enum Buy_Type
    {
        Equip = 1,
    }

    public SocketManager mSocketManager;

    /// <summary>
    /// Server hour of the last accepted discount-list reply; it stays -1 until the first one.
    /// </summary>
    public int hour = -1;

    public LimitStoreItemValue[] mListLimitedTime;

    public bool mIsOpenBuyMcard;

    /// <summary>
    /// Keys are recharge package ids, and the value 1 only marks presence. It is null until
    /// initRechargeId or AddRechargeId runs.
    /// </summary>
    public Dictionary<string, int> RechargeId;

    public PresultPackageListValue mPresultPackageListValue;

    /// <summary>
    /// Holds at most one entry per active_id, maintained by GetPackageInfo.
    /// </summary>
    private List<PresultPackageListValue> mListPresultPackageListValue;

    /// <summary>
    /// The TimeHelper.ticks value when the navigation tip was last shown; it is 0 until then.
    /// </summary>
    private int showTime;

    private GameObject PackageRedPoint;

    public ShopModel()
        : base()
    {

        // For each protocol pair, the reply type is registered first and then its callback.
        mSocketManager = SocketManager.GetInstance();

        //黑商店（限时折扣）协议
        mSocketManager.RegisterProtocol(18, 1, typeof(PresultLimitShopValue));
        mSocketManager.RegisterCallback(18, 1, GetLimitedTimeDiscountShopViewInfo);

        mSocketManager.RegisterProtocol(18, 2, typeof(ActionResult));
        mSocketManager.RegisterCallback(18, 2, GetBuyLimitedTimeGoodsInfo);

        //商城（道具）协议
        mSocketManager.RegisterProtocol(18, 3, typeof(PresultItemStoreValue));
        mSocketManager.RegisterCallback(18, 3, GetShopGoodsViewInfo);

        mSocketManager.RegisterProtocol(18, 4, typeof(ActionResult));
        mSocketManager.RegisterCallback(18, 4, GetBuyGoodsInfo);

        //资源商店协议
        mSocketManager.RegisterProtocol(18, 5, typeof(PresultResourceShopValue));
        mSocketManager.RegisterCallback(18, 5, GetResourceViewInfo);

        mSocketManager.RegisterProtocol(18, 6, typeof(ActionResult));
        mSocketManager.RegisterCallback(18, 6, GetBuyResourceInfo);

        mSocketManager.RegisterProtocol(26, 33, typeof(PresultPackageListValue));
        mSocketManager.RegisterCallback(26, 33, GetPackageInfo);

        mSocketManager.RegisterProtocol(100, 131, typeof(PushRewardValue));
        mSocketManager.RegisterCallback(100, 131, GetPackageRewardInfo);
    }

    /// <summary>
    /// Chooses the CallMethod overload by which arguments are null. A null obj calls with a single
    /// null even when obj2 is set; a null obj2 passes obj alone; otherwise both are passed.
    /// </summary>
    public void ModelCallMethod(string text, object obj = null, object obj2 = null)
    {
        if (obj == null)
		{
			base.CallMethod(text, null);
		}
        else if (obj2 == null)
        {
            base.CallMethod(text, obj);
        }
        else
        {
            base.CallMethod(text, obj, obj2);
        }
    }

    //黑商店（限时折扣）的方法
    public void OpenLimitedTimeDiscountView()
    {
        // This request has no payload; the reply arrives in GetLimitedTimeDiscountShopViewInfo.
        mSocketManager.PushMessage(18, 1, null);
    }

    public void GetLimitedTimeDiscountShopViewInfo(ASObject response, ASObject request)
    {
        PresultLimitShopValue predata = response["data"] as PresultLimitShopValue;

        // Only a passing result updates the cache and the hour, after which the list goes to
        // observers.
        if (ActionResult.Check(predata.actionResult))
        {
            this.mListLimitedTime = predata.listvo;
			this.hour = TimeHelper.GetServerTime(TimeHelper.ticks).Hour;
            NotifyAnObserver("Open_limit_time_discount_shop_view", mListLimitedTime);
        }
    }

    public void BuyLimitedTimeGoods(int id, int num)
    {
        ASObject ao = new ASObject();

        ao["item_id"] = id;
        ao["num"] = num;

        mSocketManager.PushMessage(18, 2, ao);
    }

    public void GetBuyLimitedTimeGoodsInfo(ASObject response, ASObject request)
    {
        ActionResult predata = response["data"] as ActionResult;

        // Check is called with false here, and failures are handled below. Codes 18_4 and 18_5 go
        // to observers along with the code, and any other code is shown as a localized alert.
        if (ActionResult.Check(predata, false))
        {
            LabelAlert.Show(XmlModel.GetLanguage("shop_buysuccess"), null, 1.5f, 888);
            NotifyAnObserver("Buy_success", null);
        }
        else
        {
            if (predata.msg.Equals("18_4") || predata.msg.Equals("18_5"))
            {
                NotifyAnObserver("Limited_shop_buy_non_existent_equip", predata.msg);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage(predata.msg), null, 1.5f, 888);
            }
        }
    }

    /// <summary>
    /// All three open methods send 18/3 and differ only in type 1, 2 or 3. Every reply arrives
    /// through GetShopGoodsViewInfo and notifies Open_equipment_shop_view whatever the type.
    /// </summary>
    public void OpenPropShopView()
    {
        ASObject ao = new ASObject();

        ao["type"] = 1;

        mSocketManager.PushMessage(18, 3, ao);
    }

    public void OpenJadeShopView()
    {
        ASObject ao = new ASObject();

        ao["type"] = 2;

        mSocketManager.PushMessage(18, 3, ao);
    }

    public void OpenRunesShopView()
    {
        ASObject ao = new ASObject();

        ao["type"] = 3;

        mSocketManager.PushMessage(18, 3, ao);
    }

    public void GetShopGoodsViewInfo(ASObject response, ASObject request)
    {
        PresultItemStoreValue predata = response["data"] as PresultItemStoreValue;

        if (ActionResult.Check(predata.actionResult))
        {
            NotifyAnObserver("Open_equipment_shop_view", predata.listvo);
        }
    }

    public void BuyShopGoods(int type, int id, int num)
    {
        ASObject ao = new ASObject();

        ao["type"] = type;
        ao["item_id"] = id;
        ao["num"] = num;

        mSocketManager.PushMessage(18, 4, ao);
    }

    public void GetBuyGoodsInfo(ASObject response, ASObject request)
    {
        ActionResult predata = response["data"] as ActionResult;

        if (ActionResult.Check(predata, false))
        {
            LabelAlert.Show(XmlModel.GetLanguage("shop_buysuccess"), null, 1.5f, 888);
            NotifyAnObserver("Buy_success", null);
        }
        else
        {
            // A three-part code a_b_c is shown as the text for key a_b, formatted with c. The full
            // code is then checked again: 18_4 and 18_5 notify observers, and every other code,
            // three-part ones included, also gets an alert for the whole code.
            string[] msg = predata.msg.Split('_');
            if (msg.Length == 3)
            {
                LabelAlert.Show(string.Format(XmlModel.GetLanguage(msg[0] + "_" + msg[1]), msg[2]), null, 1.5f, 888);
            }
            if (predata.msg.Equals("18_4") || predata.msg.Equals("18_5"))
            {
                NotifyAnObserver("Equip_shop_buy_non_existent_equip", predata.msg);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage(predata.msg), null, 1.5f, 888);
            }
        }
    }

    //资源商店方法
    public void OpenResourceView()
    {
        mSocketManager.PushMessage(18, 5, null);
    }

    public void GetResourceViewInfo(ASObject response, ASObject request)
    {
        PresultResourceShopValue predata = response["data"] as PresultResourceShopValue;

        if (ActionResult.Check(predata.actionResult))
        {
            NotifyAnObserver("Open_resources_view", predata.listvo);
        }
    }

    public void BuyResource(int id, int num = 1)
    {
        ASObject ao = new ASObject();

        ao["id"] = id;
        ao["num"] = num;

        mSocketManager.PushMessage(18, 6, ao);
    }

    public void GetBuyResourceInfo(ASObject response, ASObject request)
    {
        ActionResult predata = response["data"] as ActionResult;

        // Both outcomes notify Buy_success with 1. On failure, a code whose first two parts are
        // 100 and 8 shows the no-gold text, and any other code shows its localized text.
        if (ActionResult.Check(predata, false))
        {
            NotifyAnObserver("Buy_success", 1);
        }
        else
        {
            NotifyAnObserver("Buy_success", 1);
            string[] msg = predata.msg.Split('_');
            if (msg[0].Equals("100") && msg[1].Equals("8"))
            {
                LabelAlert.Show(XmlModel.GetLanguage("shop_resources_no_gold"), null, 1.5f, 888);
            }
            else
            {
                LabelAlert.Show(XmlModel.GetLanguage(predata.msg), null, 1.5f, 888);
            }
        }
    }

    public void initRechargeId()
    {
        RechargeId = new Dictionary<string, int>();
        // Each entry of the user's pay_money is looked up in XmlRecharge and its pid recorded.
        // With no pay_money, the dictionary stays empty.
        if (GlobalModel.GetInstance().User.pay_money != null && GlobalModel.GetInstance().User.pay_money.Length > 0)
        {
            for (int i = 0; i < ModelManager.GetModel<GlobalModel>().User.pay_money.Length; i++)
            {
                XmlRecharge xmlRecharge = XmlModel.Get<XmlRecharge>(GlobalModel.GetInstance().User.pay_money[i]);
                RechargeId.Add(xmlRecharge.pid, 1);
            }
        }

    }

    public void AddRechargeId(string PackageId)
    {
        if (RechargeId == null)
            initRechargeId();

        // Only a new id is added and triggers gem_shop_update; a repeated id does nothing.
        if (!RechargeId.ContainsKey(PackageId))
        {
            RechargeId.Add(PackageId, 1);

            UpdateGemShopViewInfo();
        }
    }

    //在Gem界面走时间点，会更新界面
    private void UpdateGemShopViewInfo()
    {
        NotifyAnObserver("gem_shop_update");
    }
    //Package
    public void OpenPackageInfo(int id)
    {
        ASObject ao = new ASObject();

        ao["active_id"] = id;

        mSocketManager.PushMessage(26, 33, ao);
    }

    private void GetPackageInfo(ASObject response, ASObject request)
    {
        PresultPackageListValue predata = response["data"] as PresultPackageListValue;

        // Results are kept per active_id. A reply whose listvo.active_id matches a stored entry
        // replaces it; otherwise it is appended, and a reply with a null listvo never matches, so
        // it is always appended. The latest reply also becomes mPresultPackageListValue.
        if (ActionResult.Check(predata.actionResult))
        {
            if (mListPresultPackageListValue == null)
            {
                mListPresultPackageListValue = new List<PresultPackageListValue>();
            }
            bool isExist = false;
            for (int i = 0; i < mListPresultPackageListValue.Count; i++)
            {
                if(predata.listvo !=null && mListPresultPackageListValue[i].listvo != null && mListPresultPackageListValue[i].listvo.active_id == predata.listvo.active_id){
                    isExist = true;
                    mListPresultPackageListValue[i] = predata;
                }
            }
            if (!isExist || mListPresultPackageListValue.Count == 0)
            {
                mListPresultPackageListValue.Add(predata);
            }
            mPresultPackageListValue = predata;
            NotifyAnObserver("show_package_info", mPresultPackageListValue);
        }
    }

    /// <summary>
    /// Read-only access to the per-activity results; it is null until a package reply passes its
    /// check.
    /// </summary>
    public List<PresultPackageListValue> listPresultPackageListValue
    {
        get
        {
            return mListPresultPackageListValue;
        }

    }

	public void AddPackageRedPoint()
	{
		if (PackageRedPoint != null)
        {
            return;
        }

		// The tip is not shown again until more than 60*60 ticks after the last showTime. For
		// example, with showTime 1000, any ticks value up to 4600 returns early.
		if (TimeHelper.ticks <= this.showTime + 60 * 60)
        {
            return;
        }

        GameObject prefab = AssetManager.LoadAtModule<GameObject>("ShopPackageTip", "Shop");
        PackageRedPoint = GameObject.Instantiate(prefab) as GameObject;

        // The tip is parented under the city's Shop navigation item and raised 100 on y.
        PackageRedPoint.transform.parent = CityController.GetNavigation("Shop").transform;

        PackageRedPoint.transform.localScale = Vector3.one;
        PackageRedPoint.transform.localPosition = new Vector3(0f, 100f);

        // A click opens the Shop window with 1 and destroys the tip. The field is cleared so a
        // later call can create a new tip.
        UIEventListener.Get(PackageRedPoint).onClick = (obj) =>
        {
            Window.Show("Shop", 1);
            this.PackageRedPoint = null;
            GameObject.Destroy(obj);
        };
        // Otherwise the tip is destroyed after a delay of 5 and the field is cleared.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            GameObject.Destroy(PackageRedPoint);
            this.PackageRedPoint = null;
        }, 5);


		// This is recorded after the tip is created, so the throttle counts from when the tip last
		// appeared.
		showTime = (int)TimeHelper.ticks;
    }

    private void GetPackageRewardInfo(ASObject response, ASObject request)
    {
        PushRewardValue predata = response["data"] as PushRewardValue;

        // Rewards are forwarded only when the result check passes.
        if (ActionResult.Check(predata.actionResult))
        {
            NotifyAnObserver("show_package_reward_info",predata.listVO);
        }
    }
}
