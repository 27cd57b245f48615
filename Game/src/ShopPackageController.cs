/*
 * Shows the shop package for the shop's selected tab and starts its purchase. Start finds the
 * selected tab's activity config, instantiates the template prefab that matches its active_type
 * under this transform, subscribes to package-info and payment notifications, and then requests
 * the package info. SetInfo accepts only the response for this activity, keeps it in mData, passes
 * it to the template and fills the remaining-buys and price labels. OnButton starts payment from
 * mData, and GetPayInfo counts a completed payment locally. When no config matches, the buy button
 * and count are hidden and a no-package text is shown.
 */
using UnityEngine;
using System.Collections;

public class ShopPackageController : Controller
{
    private UIButton mBtnBuy;
    private UILabel mLblBtnBuy;
    private UILabel mLblBuyNum;
    private UILabel mLblNoHasPackageShow;
    private GameObject view;
    private ShopModel mShopModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// Index of the XmlActiveConfig record found in Start. 0 means the selected tab has no package;
    /// otherwise it filters SetInfo responses and goes into the payment string.
    /// </summary>
    private int mActiveId;
    /// <summary>
    /// Last accepted package response. It stays null until SetInfo runs, and OnButton does nothing
    /// while it is null.
    /// </summary>
    private PresultPackageListValue mData;

    protected override void Start()
    {
        mBtnBuy = UnityHelper.GetButton(transform, "GameObject/Button");
        EventDelegate.Add(mBtnBuy.onClick, OnButton);
        mLblBtnBuy = UnityHelper.GetLabel(mBtnBuy, "Label");
        mLblBuyNum = UnityHelper.GetLabel(transform, "GameObject/LabelBuyNum");
        mLblNoHasPackageShow = UnityHelper.GetLabel(transform, "GameObject/Label");
        // The parent ShopController's tab list decides which package this view shows.
        ShopController shop = transform.parent.GetComponent<ShopController>();
        mActiveId = 0;
        ListCollection tabList = shop.GetTabList();
        foreach (TabData item in tabList)
        {
            if (item.isSelect)
            {
                // Scans config indices 38 to 100 for one whose activity_id equals the selected
                // tab's viewId. The first match wins, and the outer break stops after the first
                // selected tab.
                for (int i = 38; i < 101; ++i)
                {
                    XmlActiveConfig xmlActive = XmlModel.Get("XmlActiveConfig", i) as XmlActiveConfig;
                    if (item.viewId == xmlActive.activity_id)
                    {
                        mActiveId = i;
                        break;
                    }
                }
                break;
            }
        }
        if (mActiveId != 0)
        {
            GameObject npanel = null;
            XmlActiveConfig xmlActiveConfig = XmlModel.Get<XmlActiveConfig>(mActiveId);
            // active_type values 1 to 4 each pick their own template prefab.
            if (xmlActiveConfig.active_type == 1)
            {
                //英雄礼包
                npanel = AssetManager.LoadAtModule<GameObject>("ShopPackageViewHeroPackageTemplate", "Shop");
            }
            else if (xmlActiveConfig.active_type == 2)
            {
                //符文
                npanel = AssetManager.LoadAtModule<GameObject>("ShopPackageViewRunesPackageTemplate", "Shop");
            }
            else if (xmlActiveConfig.active_type == 3)
            {
                //资源礼包
                npanel = AssetManager.LoadAtModule<GameObject>("ShopPackageViewGoldPackageTemplate", "Shop");
            }
            else if (xmlActiveConfig.active_type == 4)
            {
                //按天
                npanel = AssetManager.LoadAtModule<GameObject>("ShopPackageViewByStagesPackageTemplate", "Shop");
            }
            // The observer is added before OpenPackageInfo is called, so the response cannot
            // arrive before SetInfo is registered.
            view = loadPackageView(npanel);
            mShopModel = ModelManager.GetModel<ShopModel>();
            mShopModel.AddObserver("show_package_info", SetInfo);
            mShopModel.OpenPackageInfo(mActiveId);
            mGlobalModel = ModelManager.GetModel<GlobalModel>();
            mGlobalModel.AddObserver("show_pay_id", GetPayInfo);
        }
        else
        {
            // No matching config, so nothing can be bought.
            mBtnBuy.gameObject.SetActive(false);
            mLblBuyNum.gameObject.SetActive(false);
            mLblNoHasPackageShow.text=XmlModel.GetLanguage("shop_package_no_has_package");
        }
    }

    protected override void OnDestroy()
    {
        // The models are only fetched when a package was found, so either may still be null here.
        if (mShopModel != null)
        {
            mShopModel.RemoveObserver("show_package_info", SetInfo);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("show_pay_id", GetPayInfo);
        }
        base.OnDestroy();
    }

    //加载礼包模板界面
    private GameObject loadPackageView(GameObject obj)
    {
        GameObject view = Instantiate(obj) as GameObject;
        // Parents the copy to this controller, resets its scale and offsets it by (-100, 40).
        view.transform.parent = transform;
        view.transform.localScale = Vector3.one;
        view.transform.localPosition = new Vector3(-100.0f, 40.0f);
        return view;
    }

    private void SetInfo(object obj)
    {
        PresultPackageListValue npackageListValue = obj as PresultPackageListValue;
        // The model event is shared, so responses for other activities are ignored.
        if (mActiveId != npackageListValue.listvo.active_id)
        {
            return;
        }
        mData = npackageListValue;
        view.GetComponent<ShopPackageViewTemplateController>().updataInfo(obj);
        // Remaining purchases are limt_buy minus buyNum: a limit of 5 with 2 bought shows 3.
        mLblBuyNum.text = string.Format(XmlModel.GetLanguage("shop_package_buy_num"), npackageListValue.listvo.limt_buy - npackageListValue.listvo.buyNum);
        // listvo.price holds a key into XmlRecharge, not an amount. The label shows that record's
        // price, and literal "\n" text in the language string becomes a line break.
        XmlRecharge xmlrecharge = XmlModel.Get("XmlRecharge", npackageListValue.listvo.price) as XmlRecharge;
        mLblBtnBuy.text = string.Format(XmlModel.GetLanguage("shop_package_buy_coin"), xmlrecharge.price).Replace("\\n", "\n");
    }

    #region 购买

    private void OnButton()
    {
        if (mData == null)
        {
            return;
        }
        // When no purchases remain, an alert is shown and the method returns before any sound or
        // payment.
        if (mData.listvo.limt_buy-mData.listvo.buyNum <= 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("activity_chaoguogoumaicishu"), null, 1.5f,888);
            return;
        }
            
        AudioManager.PlayButtonSound();
        XmlRecharge xmlrecharge = XmlModel.Get("XmlRecharge", mData.listvo.price) as XmlRecharge;
        LoginModel logmodel = ModelManager.GetModel<LoginModel>();

        // Activity 39 sends "pid,runesPagId,activeId", putting the runes page id in the middle
        // field.
        if (mActiveId == 39)
        {
            PlatformManager.GetInstance().Pay(xmlrecharge.price, logmodel.Parameter.server_id,
                GlobalModel.GetUser().id,
                xmlrecharge.pid + "," + GetRunesPagId()+ "," + mActiveId);
            return;
        }
        // All other activities leave the middle field empty: "pid,,activeId".
        PlatformManager.GetInstance().Pay(xmlrecharge.price, logmodel.Parameter.server_id,
                GlobalModel.GetUser().id,
                xmlrecharge.pid + ",," + mActiveId);
    }

    private void GetPayInfo(object obj)
    {
        PayInfoValue payinfo = obj as PayInfoValue;
        // A payment counts only when its cid, as text, equals the package's price key. The count
        // is then raised locally without requesting the package again.
        if (mData.listvo.price == payinfo.cid.ToString())
        {
            mData.listvo.buyNum++;
            mLblBuyNum.text = string.Format(XmlModel.GetLanguage("shop_package_buy_num"), mData.listvo.limt_buy - mData.listvo.buyNum);
            mBtnBuy.isEnabled = mData.listvo.limt_buy - mData.listvo.buyNum >= 0;
        }
    }
    #endregion

    #region 获取符文ID
    private int GetRunesPagId()
    {
        // The view must carry the runes template component, because its selected suit drives the
        // lookup.
        XmlRunesSuit runessuit = view.GetComponent<ShopPackageViewRunesPackageTemplateController>().GetRunesInfo();
        ArrayList configlist = XmlModel.GetAll("XmlRunespag");

        // Linear search of every XmlRunespag record; returns the first match, or 0 when no suit
        // matches.
        foreach (XmlRunespag item in configlist)
        {
            if (item.suitid == runessuit.suit_id)
            {
                return item.runespagid;
            }
        }
        return 0;
    }
    #endregion
}
