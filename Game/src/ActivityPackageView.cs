/*
 * Shows one purchasable package for the activity at this tab's index. Start looks up the activity
 * id and picks a template prefab from the config's active_type, 1 to 4, then instantiates it under
 * the view. It subscribes to ShopModel's "show_package_info" before requesting the package info,
 * and to GlobalModel's "show_pay_id". SetInfo stores the reply in mData and fills the template,
 * the remaining purchases and the price. OnButton starts a platform payment, and GetPayInfo
 * refreshes the remaining count after a payment; both read mData, so they depend on SetInfo having
 * run.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActivityPackageView : TabView
{
    UIButton mBtnBuy;
    UILabel mLblBtnBuy;
    UILabel mLblBuyNum;

    ShopModel  mShopModel;
    GlobalModel mGlobalModel;
    GameObject view;
    PresultPackageListValue mData;
    protected override void Start()
    {
        base.Start();
        mBtnBuy = UnityHelper.GetButton(transform, "GameObject/Button");
        EventDelegate.Add(mBtnBuy.onClick, OnButton);
        mLblBtnBuy = UnityHelper.GetLabel(mBtnBuy, "Label");
        mLblBuyNum = UnityHelper.GetLabel(transform, "GameObject/LabelBuyNum");

        int id = ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue[mTabData.index].id;
        GameObject package = null;
        XmlActiveConfig config = XmlModel.Get<XmlActiveConfig>(id);
        if (config != null)
        {
            //英雄自选礼包
            if (config.active_type == 1)
            {
                package = AssetManager.LoadAtModule<GameObject>("ShopPackageViewHeroPackageTemplate", "Shop");
            }
            //符文自选礼包
            else if (config.active_type == 2)
            {
                package = AssetManager.LoadAtModule<GameObject>("ShopPackageViewRunesPackageTemplate", "Shop");
            }

            else if (config.active_type == 3)
            {
                package = AssetManager.LoadAtModule<GameObject>("ShopPackageViewGoldPackageTemplate", "Shop");
            }
            else if (config.active_type == 4)
            {
                package = AssetManager.LoadAtModule<GameObject>("ShopPackageViewByStagesPackageTemplate", "Shop");
            }
        }

        view = loadPackageView(package);
        mShopModel = ModelManager.GetModel<ShopModel>();
        // The observer is added before OpenPackageInfo so the reply to this request is caught.
        mShopModel.AddObserver("show_package_info", SetInfo);
        mShopModel.OpenPackageInfo(id);
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("show_pay_id", GetPayInfo);
    }
    protected override void OnDestroy()
    {
        if (mShopModel != null)
        {
            mShopModel.RemoveObserver("show_package_info", SetInfo);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("show_pay_id", GetPayInfo);
        }

    }
    //标签的活动索引。表示是同一个活动然后对应不通活动时间打开礼包
    void SetInfo(object obj)
    {
        PresultPackageListValue data = obj as PresultPackageListValue;
        // Replies meant for other activities are ignored, since every instance of this view
        // listens to the same notification.
        if (ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue[mTabData.index].id != data.listvo.active_id)
        {
            return;
        }
        mData = data;
        view.GetComponent<ShopPackageViewTemplateController>().updataInfo(obj);
        // Remaining purchases are the limit minus the number bought, clamped at 0: a limit of 3
        // with 5 bought shows 0.
        int num = data.listvo.limt_buy - data.listvo.buyNum;
        if (num < 0) num = 0;
        mLblBuyNum.text = string.Format(XmlModel.GetLanguage("shop_package_buy_num"), num);
        // The package's price field is the key into XmlRecharge, and the shown price comes from
        // that record. A literal "\n" in the language text becomes a real line break.
        XmlRecharge xmlCoin = XmlModel.Get("XmlRecharge", mData.listvo.price) as XmlRecharge;
        //购买价格
        mLblBtnBuy.text = string.Format(XmlModel.GetLanguage("shop_package_buy_coin"), xmlCoin.price).Replace("\\n", "\n");
    }
    GameObject loadPackageView(GameObject obj)
    {
        // The template is parented here with unit scale at local position (-100, 40).
        GameObject package = GameObject.Instantiate(obj) as GameObject;
        package.transform.parent = transform;
        package.transform.localScale = Vector3.one;
        package.transform.localPosition = new Vector3(-100, 40);
       
        return package;
    }
    void OnButton()
    {
        // When nothing is left to buy, only the alert is shown and no payment starts.
        if (mData.listvo.limt_buy - mData.listvo.buyNum <= 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("activity_chaoguogoumaicishu"));
            return;
        }
        AudioManager.PlayButtonSound();
        XmlRecharge xmlCoin = XmlModel.Get("XmlRecharge", mData.listvo.price) as XmlRecharge;
        LoginModel loginModel = ModelManager.GetModel<LoginModel>();
        // The last Pay argument joins pid, a rune package id and the activity id with commas. Only
        // activity 39 fills the middle field from GetRunesPagId; the others leave it empty.
        if (ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue[mTabData.index].id == 39)
        {
            PlatformManager.GetInstance().Pay(xmlCoin.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id, xmlCoin.pid +","+GetRunesPagId()+","+ ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue[mTabData.index].id);
        }
        else
            PlatformManager.GetInstance().Pay(xmlCoin.price, loginModel.Parameter.server_id, GlobalModel.GetUser().id, xmlCoin.pid +",,"+ ModelManager.GetModel<ActivityModel>().mResultAllActivityListValue.listValue[mTabData.index].id);

    }
    void GetPayInfo(object obj)
    {
        PayInfoValue payInfoValue = obj as PayInfoValue;
        
        // The stored price string is compared with the paid cid turned into a string, so only a
        // payment for this package updates the count.
        if (mData.listvo.price == payInfoValue.cid + "")
        {
            int num = mData.listvo.limt_buy - mData.listvo.buyNum;
            if (num < 0) num = 0;
            mLblBuyNum.text = string.Format(XmlModel.GetLanguage("shop_package_buy_num"), num);
            mBtnBuy.isEnabled = mData.listvo.limt_buy - mData.listvo.buyNum >= 0;
        }
    }
    int GetRunesPagId()
    {
        // Reads the chosen rune suit from the rune template's controller on view. Returns the
        // runespagid of the first XmlRunespag whose suitid matches, or 0 when none does.
        XmlRunesSuit runeSuitInfo = view.GetComponent<ShopPackageViewRunesPackageTemplateController>().GetRunesInfo();
        ArrayList list = XmlModel.GetAll("XmlRunespag");
        foreach (XmlRunespag runes in list)
        {
            if (runes.suitid == runeSuitInfo.suit_id)
            {
                return runes.runespagid;
            }
        }
        return 0;
    }

}
