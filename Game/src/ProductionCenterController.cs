/*
 * Drives the production screen. On start it subscribes to model events, then asks the city model
 * for town strength and the production model for the product list. Each list reply rebuilds the
 * item renderers, the progress bar and the speed-up button. A one-second timer counts the current
 * cooldown in mTime down locally, while speed-up, help and purchase replies overwrite mTime or
 * reload the list. Speed-up goes one of three ways, by remaining time and family membership: a
 * family help request, a free speed-up at 300 seconds or less, or the paid popup, whose purchase
 * comes back through OnBuyItemSucceed.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProductionCenterController : Controller
{
    #region 生产中心控制器的Model

    private ProductionCenterModel mModel;
	private GlobalModel mGlobalModel;
    private BagModel mBagModel;
    private CityModel mCityModel;

    #endregion

    #region 生产中心视图

    private UIGrid mGrid;
    private ListCollection mListCollection;
    private UIProgressBar mProgressBar;
    private UILabel mLblTime;
    private UILabel mLblProgressBarTitle;
    private UILabel mLblTips;
    private UILabel mLblSpeedUp;
    private UIButton mBtnSpeedUp;

    #endregion

    #region 城墙摧毁剧情视图

    private GameObject mGoCityWallDestory;
    private ProductionCenterCityWallDestoryController mCityWallDestoryController;

    #endregion

	private FamilyModel mFamilyModel;

    /// <summary>
    /// Remaining seconds of the current cooldown. It is set from ctime by list and speed-up replies
    /// and lowered by one on each UpdateTime tick.
    /// </summary>
    private int mTime;
    /// <summary>
    /// Full length of the current cooldown in seconds. It is the denominator of the progress bar
    /// fraction.
    /// </summary>
    private int mMax;
    private int mSpeedUpLevel;
    /// <summary>
    /// Level of the tid 19000201 entry, taken from the last list reply. It caps the other entries'
    /// maxLevel and picks the XmlCenter row for reward text.
    /// </summary>
    private int mControlLevel;
    /// <summary>
    /// Cap for the control entry, read in Start from the building named by upgrade_limit.
    /// </summary>
    private int mControlMaxLevel;
    private string mSpeedUpName = string.Empty;

    /// <summary>
    /// Help flag from the list reply. SetQuickType and OnClickSpeedUp read it, and only the value 1
    /// offers the family help option.
    /// </summary>
    private int mQuick;
    private int mTid;
    /// <summary>
    /// Item id of a purchase started by OnFastClearCD. It is 0 when no purchase is waiting, so only
    /// that item's BuyItem event is spent on a speed-up here.
    /// </summary>
    private int mPendingBuyItemId;
    private List<XmlAllianceTechnology> mXmlsAllianceTechnology;

    /// <summary>
    /// Per-tid values from the town strength reply. When set, they fill each entry's addition.
    /// </summary>
    private TownAllTechSpeedValue[] mTrueProductionCenterValue;

    /// <summary>
    /// Renderers already in the grid. Sorted list entry i is bound to renderer i, so the grid needs
    /// at least as many renderers as the reply has products.
    /// </summary>
    private UIProductionItemRenderer[] mItems;

    protected override void Start()
    {
        UnityHelper.GetLabel(transform, "Control/Title/Label").text = XmlModel.GetLanguage("productionCenter_shengchanju");

        mXmlsAllianceTechnology = XmlModel.GetAll<XmlAllianceTechnology>();

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        // Observers added here are removed one for one in OnDestroy. Any new subscription needs a
        // matching removal there.
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
		mGlobalModel.AddObserver("GET_FAMILY_HELP_PUSH_SUCCEED", OnGetFamilyHelpPushSucceed);

        mModel = ModelManager.GetModel<ProductionCenterModel>();
        mModel.AddObserver("GET_PRODUCTION_INFO_SUCCEED", GetProductionCenterInfoSucceed);
        mModel.AddObserver("GET_SPEED_UP_SUCCEED", GetSpeedUpSucceed);
        mModel.AddObserver("GET_TECHNOLOGY_REWARD_SUCCEED", GetTechnologyRewardSucceed);

        mBagModel = ModelManager.GetModel<BagModel>();
        mBagModel.AddObserver("BuyItem", OnBuyItemSucceed);

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", OnGetStengthtSucceed);
		
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);

        mGrid = UnityHelper.Get<UIGrid>(transform, "Center/ScrollView/ListContent");

        mItems = mGrid.GetComponentsInChildren<UIProductionItemRenderer>();
        foreach (UIProductionItemRenderer item in mItems)
        {
            // Routes the renderers' SELECT/UPGRADE/GET_TECHNOLOGY_REWARD events to eventHandler.
            item.eventHandler = eventHandler;
        }

        UIButton buttonQuestion = UnityHelper.GetButton(transform, "Bottom/Question");
        EventDelegate.Add(buttonQuestion.onClick, OnClickQuestion);

        UIButton buttonClose = UnityHelper.GetButton(transform, "Control/Close");
        EventDelegate.Add(buttonClose.onClick, OnClickClose);

        BigMapResourceBarController.Show(gameObject.transform, handler, 8, 204, 0, 0.8f, 2);

        mBtnSpeedUp = UnityHelper.GetButton(transform, "Bottom/ProgressBar/SpeedUp");
        EventDelegate.Add(mBtnSpeedUp.onClick, OnClickSpeedUp);
        mLblSpeedUp = UnityHelper.GetLabel(mBtnSpeedUp, "Label");
        mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");

        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "Bottom/ProgressBar");
        mLblTime = UnityHelper.GetLabel(mProgressBar, "Timer");
        mLblProgressBarTitle = UnityHelper.GetLabel(mProgressBar, "Title");

        mLblTips = UnityHelper.GetLabel(transform, "Bottom/Tips");

        // A click on the screen's root object closes the module.
        UIEventListener.Get(gameObject).onClick = (GameObject go) =>
        {
            OnClickClose();
        };

        //城墙摧毁剧情视图初始化
        mGoCityWallDestory = UnityHelper.GetObject(transform, "Center/CityWallDestory");
        UnityHelper.GetLabel(mGoCityWallDestory, "Tips").text = XmlModel.GetLanguage("productionCenter_chengqiangshousun").Replace("\\n", "\n");
        mCityWallDestoryController = mGoCityWallDestory.GetComponent<ProductionCenterCityWallDestoryController>();
        mCityWallDestoryController.eventHandler = eventHandler;
        // The view times the wall's repair from its durability, and hides when the wall is whole
        mCityWallDestoryController.InvalidNow();

        // The wall view's own speed-up button uses the same handler as the bottom bar.
        EventDelegate.Add(UnityHelper.GetButton(mGoCityWallDestory, "ProgressBar/SpeedUp").onClick, OnClickSpeedUp);

        mListCollection = new ListCollection();

        // The strength request goes out before the list request, so mTrueProductionCenterValue can
        // be set before the list is built. If the list reply comes first, additions stay unset
        // until the next refresh.
        mCityModel.DoGetTownMapStengtht();
        mModel.DoGetProductListInfo();

        // The first '_'-separated part of upgrade_limit is used as a building id. That building's
        // clv becomes the control entry's maxLevel. If the building is not found, mControlMaxLevel
        // keeps its default of 0.
        string[] sValue = XmlModel.Get<XmlCenter>("19000201_0").upgrade_limit.Split('_');
        int id = int.Parse(sValue[0]);
        BuildingValue buildingValue = mCityModel.GetBuildDataById(id);
        if (buildingValue != null)
        {
            mControlMaxLevel = buildingValue.clv;
        }
        //小屏分辨率缩放0.8
        if (Config.Aspect < 1.4f)
        {
            UISprite sprite = UnityHelper.GetSprite(transform, "Sprite");
            // The background is enlarged by 1/0.8 to offset the 0.8 scale below, so a 1000-pixel
            // sprite becomes 1250 and still shows at about 1000 on screen.
            sprite.width = (int)(sprite.width / 0.8f);
            sprite.height = (int)(sprite.height / 0.8f);
            gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        Config.IsInModule = true;

        base.Start();
    }

    /// <summary>
    /// Caches the pt array. The pc array is summed separately as strength in
    /// GetProductionCenterInfoSucceed.
    /// </summary>
    void OnGetStengthtSucceed(object data)
    {
        mTrueProductionCenterValue = mCityModel.mapStrength.pt;
    }

    void OnGetAllTech(object data)
    {
        mModel.DoGetProductListInfo();
    }

    /// <summary>
    /// After a help request succeeds, the flag is cleared and the button leaves its help state.
    /// </summary>
    private void GetSendFamilyAssistSucceed(object data)
    {
        mQuick = 0;
        SetQuickType(mQuick);
    }
    /// <summary>
    /// Ignored while the screen is hidden or the wall view is showing. With buyFlag 1 the item is
    /// bought first and spent later in OnBuyItemSucceed; any other flag spends the item on the
    /// speed-up directly.
    /// </summary>
    private void OnFastClearCD(object obj)
    {
        if (!gameObject.activeInHierarchy || mCityWallDestoryController.gameObject.activeSelf)
            return;
        SFastClearCD tmpdata = (SFastClearCD)obj;
        if (tmpdata.buyFlag == 1)
        {
            mPendingBuyItemId = tmpdata.itemID;
            mBagModel.RequestBuyItem(tmpdata.itemID, tmpdata.number, 2);
        }
        else
            mModel.DoProductSpeedTime(tmpdata.itemID, tmpdata.number, tmpdata.buyFlag, 0);
    }

	void OnGetFamilyHelpPushSucceed(object data)
	{
		mModel.DoGetProductListInfo();
	}

    /// <summary>
    /// Handles events from the item renderers, the upgrade popup and the wall view, keyed by type
    /// string.
    /// </summary>
    private void eventHandler(string type, object data)
    {
        if (type == "SELECT_TECHNOLOGY")
        {
            ProductItemValue productItemValue = data as ProductItemValue;
            // An entry with no next-level row only gets a max-level notice, and no popup opens.
            if (productItemValue != null & productItemValue.xmlNext == null)
            {
                LabelAlert.Show(XmlModel.GetLanguage("meeting_zuigaoji"), null, 1.5f, 888);
            }
            else
            {
                ProductionUpgradePopup.Show(productItemValue, new TypeEventHandler(eventHandler));
            }
        }
        else if (type == "UPGRADE_TECHNOLOGY")
        {
            ProductItemValue productItemValue = data as ProductItemValue;

            // An upgrade is refused with a notice when there is no next level, or when the entry's
            // level has reached its maxLevel. For example, level 5 with maxLevel 5 is blocked, and
            // the message depends on whether the row is the control type or a production type.
            if (productItemValue.xmlNow != null && productItemValue.xmlNext == null)
            {
                LabelAlert.Show(XmlModel.GetLanguage("productionCenter_zuigaidengji"), null, 1.5f, 888);
                return;
            }
            if (((productItemValue.productListValue as ProductListValue)).level >= productItemValue.maxLevel)
            {
                if (productItemValue.xmlNow is XmlCenter)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("productionCenter_kongzhibunenggaoyuzishen"), null, 1.5f, 888);
                }
                else if (productItemValue.xmlNow is XmlProductionCenter)
                {
                    LabelAlert.Show(XmlModel.GetLanguage("productionCenter_bunenggaoyuzishen"), null, 1.5f, 888);
                }
                return;
            }

            mModel.DoProductUpgrade((productItemValue.productListValue as ProductListValue).tid);
        }
        else if (type == "GET_TECHNOLOGY_REWARD")
        {
            ProductItemValue productItemValue = data as ProductItemValue;
            mModel.DoGetProductDayReward((productItemValue.productListValue as ProductListValue).tid);
        }
        else if (type == "GET_REWARD_COOL_TIMEUP")
        {
            mModel.DoGetProductListInfo();
        }
        else if (type == "CloseWallDestory")
        {
            Close();
        }
    }

    void OnBuyItemSucceed(object data)
    {
        // Purchases are left alone while the wall view handles speed-ups.
        if (mCityWallDestoryController.gameObject.activeSelf)
            return;
        ASObject info = data as ASObject;
        // Only the item bought for this screen's speed-up is spent on it.
        if (mPendingBuyItemId == 0 || (int)info["item_id"] != mPendingBuyItemId)
            return;
        // Cleared before the request, so a later BuyItem event for the same id is not spent twice.
        mPendingBuyItemId = 0;
        // Buys go through with buy = 0, because the item was already bought from the bag.
        mModel.DoProductSpeedTime((int)info["item_id"], (int)info["num"], 0, 0);
    }

    /// <summary>
    /// The ticking timer continues from the new mTime. The global notifications pass it on to the
    /// upgrade queue and to an open speed-up popup.
    /// </summary>
    private void GetSpeedUpSucceed(object data)
    {

        PresultProductListValue presultProductListValue = data as PresultProductListValue;
        mTime = presultProductListValue.listvo.listvo.ctime;
        mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE");
        mGlobalModel.NotifyAnObserver("UpdateFastPopup", mTime);
    }

    /// <summary>
    /// The reply carries only the tid. The matching renderer's get flag is cleared locally instead
    /// of reloading the list.
    /// </summary>
    void GetTechnologyRewardSucceed(object data)
    {
        int tid = (int)data;

        //updata item value
        for (int i = 0; i < mItems.Length; i++)
        {
            ProductItemValue value = mItems[i].Data as ProductItemValue;
            if (((value.productListValue as ProductListValue)).tid == tid)
            {
                value.get = 0;
                mItems[i].Data = value;
                break;
            }
        }

        //show text
        XmlCenter xmlCenter = XmlModel.Get<XmlCenter>("19000201_" + mControlLevel);
        if (xmlCenter != null)
        {
            string[] s = xmlCenter.value[tid - 19000201].Split('_');
            XmlResourcesId xml = XmlModel.Get<XmlResourcesId>(s[0]);
            if (xml != null)
            {
                TextAlert.Show(XmlModel.GetLanguage("produtionCenter_lingquchegngong") + "\n" + xml.item_name + "+" + s[1], Color.green, 45, null);
            }
        }
    }

    /// <summary>
    /// Rebuilds the screen from a list reply. A reply caused by an upgrade is marked by
    /// mModel.isLevelUp and adds gift and power effects.
    /// </summary>
    private void GetProductionCenterInfoSucceed(object data)
    {
		UIHomeBuild build = HomeController.GetBuildByName("ProductionCenter");
        // The first list reply after the isProductionCenter flag is set clears the building's idle
        // marker on the city view, and then resets the flag.
        if (mGlobalModel.isProductionCenter && build != null)
        {
            CityController.RemoveIdle(build);
            mGlobalModel.isProductionCenter = false;
        }

        PresultProductListValue presultProductListValue = data as PresultProductListValue;
        // Reset before the loop. Each non-control entry takes maxLevel from mControlLevel as it
        // stands at that moment, so entries before the control entry in the product array get 0.
        mControlLevel = 0;
        mListCollection.Clear();

        if (presultProductListValue.listvo != null && presultProductListValue.listvo.listvo != null)
        {
            mQuick = presultProductListValue.listvo.listvo.quick;
            mTid = presultProductListValue.listvo.listvo.tid;
        }

        // Total town speed bonus in thousandths: a sum of 200 makes cooldowns 1.2 times shorter.
        int strength = 0;
        if (mCityModel.mapStrength != null)
        {
            TownAllTechSpeedValue[] townAllTechSpeedValues = mCityModel.mapStrength.pc;
            if (townAllTechSpeedValues != null)
            {
                for (int i = 0; i < townAllTechSpeedValues.Length; i++)
                {
                    strength += townAllTechSpeedValues[i].num;
                }
            }
        }

        for (int i = 0; i < presultProductListValue.listvo.product.Length; i++)
        {
            ProductItemValue productItemValue = new ProductItemValue();
            productItemValue.productListValue = presultProductListValue.listvo.product[i];

            // Table keys are tid_level. For tid 19000202 at level 3 the rows read are 19000202_2,
            // 19000202_3 and 19000202_4.
            string strLast = presultProductListValue.listvo.product[i].tid + "_" + (presultProductListValue.listvo.product[i].level - 1);
            string strNow = presultProductListValue.listvo.product[i].tid + "_" + presultProductListValue.listvo.product[i].level;
            string strNext = presultProductListValue.listvo.product[i].tid + "_" + (presultProductListValue.listvo.product[i].level + 1);

            if (presultProductListValue.listvo.product[i].tid != 19000201)
            {
                productItemValue.maxLevel = mControlLevel;
                productItemValue.xmlNow = XmlModel.Get<XmlProductionCenter>(strNow);

                productItemValue.get = presultProductListValue.listvo.product[i].get;
                if (mTrueProductionCenterValue != null)
                {
                    for (int p = 0; p < mTrueProductionCenterValue.Length; p++)
                    {
                        // Strength entries are matched by tid offset from 19000201. An entry with
                        // tid 1 belongs to product 19000202.
                        if (mTrueProductionCenterValue[p].tid == presultProductListValue.listvo.product[i].tid - 19000201)
                        {
                            // While the reply follows this entry's upgrade, the addition is
                            // rescaled from the old rate to the new one, with integer division.
                            // For example, num 14400 with last rate 2 gives 14400 / 7200 = 2, and
                            // a now rate of 3 gives 2 × 10800 = 21600.
                            if (mModel.isLevelUp && mModel.levelUpTid == presultProductListValue.listvo.product[i].tid)
                            {
                                //还原生成完
                                productItemValue.addition = (mTrueProductionCenterValue[p].num / Mathf.FloorToInt((float.Parse(XmlModel.Get<XmlProductionCenter>(strLast).value.Split('_')[1])) * 3600)) * Mathf.FloorToInt(float.Parse(XmlModel.Get<XmlProductionCenter>(strNow).value.Split('_')[1]) * 3600);
                            }
                            else
                            {
                                productItemValue.addition = mTrueProductionCenterValue[p].num;
                            }
                        }
                    }
                }

                XmlProductionCenter xmlNext = XmlModel.Get<XmlProductionCenter>(strNext);
                if (xmlNext != null)
                {
                    productItemValue.xmlNext = xmlNext;
                }
                XmlProductionCenter xmlLast = XmlModel.Get<XmlProductionCenter>(strLast);
                XmlProductionCenter xmlNow = XmlModel.Get<XmlProductionCenter>(strNow);
                // A level-up whose new row has a gift plays one reward animation with bid 16 at
                // the origin.
                if (xmlNow != null && mModel.isLevelUp && xmlNow.lvup_gift != string.Empty)
                {
                    List<Vector3> list = new List<Vector3>();
                    List<CommonRewardValue> listValue = new List<CommonRewardValue>();
                    CommonRewardValue value = new CommonRewardValue();
                    value.bid = 16;
                    listValue.Add(value);
                    list.Add(Vector3.zero);
                    RewardAnimationPopup.Show(listValue, list);
                }
                // The power gain between levels is shown only for the tid that was just upgraded.
                if (xmlLast != null && (xmlNow.power_num - xmlLast.power_num) > 0)
                {
                    if (mModel.levelUpTid == xmlNow.id && mModel.isLevelUp)
                    {
                        TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (xmlNow.power_num - xmlLast.power_num).ToString(), Color.green, 45, null);
                    }
                }
                // The entry matching the reply's cooldown tid drives the progress bar title, the
                // popup name and level, and the countdown.
                if (presultProductListValue.listvo.listvo != null && presultProductListValue.listvo.listvo.tid == presultProductListValue.listvo.product[i].tid)
                {
                    mLblProgressBarTitle.text = (productItemValue.xmlNow as XmlProductionCenter).name + " " + XmlModel.GetLanguage("productionCenter_lv") + presultProductListValue.listvo.product[i].level;
                    mSpeedUpLevel = presultProductListValue.listvo.product[i].level;
                    mSpeedUpName = (productItemValue.xmlNow as XmlProductionCenter).name;
                    mTime = presultProductListValue.listvo.listvo.ctime;
                    if (xmlLast != null)
                    {
                        // For example, time_required 3600 with strength 200 gives CeilToInt(3600 /
                        // 1.2) = 3000 seconds. If there is no previous-level row, mMax keeps its
                        // old value.
                        mMax = Mathf.CeilToInt(xmlLast.time_required / (1 + strength / 1000f));
                    }

                    // Removing first keeps one timer registration across repeated refreshes, so
                    // mTime still drops by one each second.
                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
                }
            }
            else if (presultProductListValue.listvo.product[i].tid == 19000201)
            {
                mControlLevel = presultProductListValue.listvo.product[i].level;
                productItemValue.maxLevel = mControlMaxLevel;
                productItemValue.xmlNow = XmlModel.Get<XmlCenter>(strNow);
                productItemValue.dtime = presultProductListValue.listvo.dtime;

                productItemValue.get = presultProductListValue.listvo.product[i].get;
                XmlCenter xmlNext = XmlModel.Get<XmlCenter>(strNext);
                if (xmlNext != null)
                {
                    productItemValue.xmlNext = xmlNext;
                }

                XmlCenter xmlLast = XmlModel.Get<XmlCenter>(strLast);
                XmlCenter xmlNow = XmlModel.Get<XmlCenter>(strNow);
                if (xmlNow != null && mModel.isLevelUp && xmlNow.lvup_gift != string.Empty)
                {
                    List<Vector3> list = new List<Vector3>();
                    List<CommonRewardValue> listValue = new List<CommonRewardValue>();
                    CommonRewardValue value = new CommonRewardValue();
                    value.bid = 16;
                    listValue.Add(value);
                    list.Add(Vector3.zero);
                    RewardAnimationPopup.Show(listValue, list);
                }
                if (xmlLast != null && (xmlNow.power_num - xmlLast.power_num) > 0)
                {
                    if (mModel.levelUpTid == xmlNow.id && mModel.isLevelUp)
                    {
                        TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + (xmlNow.power_num - xmlLast.power_num).ToString(), Color.green, 45, null);
                    }
                }
                if (presultProductListValue.listvo.listvo != null && presultProductListValue.listvo.listvo.tid == presultProductListValue.listvo.product[i].tid)
                {
                    mLblProgressBarTitle.text = (productItemValue.xmlNow as XmlCenter).name + " " + XmlModel.GetLanguage("productionCenter_lv") + presultProductListValue.listvo.product[i].level;
                    mSpeedUpLevel = presultProductListValue.listvo.product[i].level;
                    mSpeedUpName = (productItemValue.xmlNow as XmlCenter).name;
                    mTime = presultProductListValue.listvo.listvo.ctime;
                    if (xmlLast != null)
                    {
                        mMax = Mathf.CeilToInt(xmlLast.time_required / (1 + strength / 1000f));
                    }

                    UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
                    UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
                }
            }

            mListCollection.Add(productItemValue);
        }

        // TechnoloComparer swaps its arguments, so Sort orders in reverse and Reverse restores the
        // TechnoloValueComparer order. Production entries with ids below 19000204 come before the
        // control entry and are in ascending id order.
        mListCollection.Sort(TechnoloComparer.Instance);
        mListCollection.Reverse();
        //判断领取奖励icon
        bool flag = false;

        // Binds the sorted entries to renderers in order, gives each the strength total, and notes
        // whether any reward is ready to collect.
        for (int i = 0; i < mListCollection.Count; i++)
        {
            ProductItemValue value = mListCollection[i] as ProductItemValue;
            if (value.get == 1)
            {
                flag = true;
            }
            value.stength = strength;
            mItems[i].Data = value;
        }
        if (mTime <= 300)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("produtionCenter_mianfeijiasu");
			mBtnSpeedUp.normalSprite = "btn_purple_45";
        }
        else
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");
            mBtnSpeedUp.normalSprite = "btn_green_45";
        }

        // Tips only show once the cooldown is over. They point to collecting rewards when any item
        // has get == 1, and give the other notice otherwise.
        if (!flag && mTime <= 0)
        {
            mLblTips.text = XmlModel.GetLanguage("productionCenter_tips2");
        }
        else if (flag)
        {
            mLblTips.text = XmlModel.GetLanguage("productionCenter_tips");
        }
        mLblTips.gameObject.SetActive(mTime <= 0);

        // Any tween component UpdateTime left on the bar is removed before the bar value is set
        // directly below.
        UITweenBar tempProgressBar = UnityHelper.Get<UITweenBar>(transform, "Bottom/ProgressBar");
        if (tempProgressBar != null)
        {
            DestroyImmediate(tempProgressBar);
        }

        SetQuickType(mQuick);
        // Fraction of the cooldown already passed. For example, mMax 3000 and mTime 750 gives
        // 0.75.
        mProgressBar.value = (float)(mMax - mTime) / (float)mMax;
        mProgressBar.gameObject.SetActive(!mLblTips.gameObject.activeSelf);
        // Times of a day (86400 s) or more use the day format, and shorter times use the hour
        // format.
        if (mTime >= 86400)
        {
            mLblTime.text = TimeHelper.GetStringAllDay(mTime);
        }
        else
        {
            mLblTime.text = TimeHelper.GetStringAllHour(mTime);
        }
        mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE");
        // After an upgrade, strength is fetched again, since the new level changes the values that
        // feed addition.
        if (mModel.isLevelUp)
        {
            mCityModel.DoGetTownMapStengtht();
        }
    }

    private void OnClickQuestion()
    {
        AudioManager.PlayButtonSound();
        LabelScrollPopup.Show(XmlModel.GetLanguage("productionCenter_shuomng_value"), XmlModel.GetLanguage("productionCenter_shuomng_title"));
    }

    private void OnClickSpeedUp()
    {
        AudioManager.PlayButtonSound();
		// Same three-way split as SetQuickType. Above 300 s with help available and a family, it
		// sends a help request. From 1 to 300 s it sends a free speed-up with free = 1. Otherwise,
		// including when no cooldown is running, it opens the paid popup.
		if (mTime > 300 && mQuick == 1 && GlobalModel.GetUser().family_id>0)
		{
			mFamilyModel.DoSendFamilyAssist(2, 0, mTid);
		}
        else if (mTime > 0 && mTime <= 300)
        {
            mModel.DoProductSpeedTime(0, 0, 0, 1);
        }
        else
        {
            FastPopup.Show(mTime, mSpeedUpName, mSpeedUpLevel, 300, true, EFastType.Normal);
        }
    }

    private void OnClickClose()
    {
        Close();
    }

    private void Close()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Hide();
    }

    /// <summary>
    /// 大资源条回调
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="data">Data.</param>
    private void handler(string name, object data)
    {
       
    }

    protected override void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("GET_PRODUCTION_INFO_SUCCEED", GetProductionCenterInfoSucceed);
            mModel.RemoveObserver("GET_SPEED_UP_SUCCEED", GetSpeedUpSucceed);
            mModel.RemoveObserver("GET_TECHNOLOGY_REWARD_SUCCEED", GetTechnologyRewardSucceed);

            // The timer is removed inside this block, so it is removed only if the model reference
            // was still set.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
            mModel = null;
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD",OnFastClearCD);
            mGlobalModel.RemoveObserver("GET_FAMILY_HELP_PUSH_SUCCEED", OnGetFamilyHelpPushSucceed);
            mGlobalModel = null;
        }

        if (mBagModel != null)
        {
            mBagModel.RemoveObserver("BuyItem", OnBuyItemSucceed);
            mBagModel = null;
        }

        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", OnGetStengthtSucceed);
            mCityModel = null;
        }

        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);
            mFamilyModel = null;
        }

        // Clears the flag that Start set when the module opened.
        Config.IsInModule = false;
    }

    /// <summary>
    /// 提交数据
    /// </summary>
    protected override void CommitData()
    {
    }

    /// <summary>
    /// Runs once per second while a cooldown runs. When it reaches 0, it shows the tips, hides the
    /// bar and removes itself. Until then it decrements, updates the label, tweens the bar over 1 s
    /// and refreshes the button.
    /// </summary>
    void UpdateTime()
    {
        if (mTime <= 0)
        {
            mLblTips.gameObject.SetActive(true);
            mProgressBar.gameObject.SetActive(false);
            mLblTime.text = TimeHelper.GetStringAllHour(mTime);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
        else
        {
            mTime--;
            if (mTime >= 86400)
            {
                mLblTime.text = TimeHelper.GetStringAllDay(mTime);
            }
            else
            {
                mLblTime.text = TimeHelper.GetStringAllHour(mTime);
            }
            UITweenBar.Begin(mProgressBar, (float)(mMax - mTime) / (float)mMax, 1, 0);
            mProgressBar.gameObject.SetActive(!mLblTips.gameObject.activeSelf);
            SetQuickType(mQuick);
        }
    }

    //按钮状态转换
    public void SetQuickType(int quick = 1)
    {
        if (mTime > 300 && quick == 1 && GlobalModel.GetUser().family_id > 0)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("city_queue_help");
            mBtnSpeedUp.normalSprite = "btn_orange_45";
        }
        else if (mTime <= 300)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("produtionCenter_mianfeijiasu");
            mBtnSpeedUp.normalSprite = "btn_purple_45";
        }
        else if(quick != 1 || GlobalModel.GetUser().family_id<=0)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");
            mBtnSpeedUp.normalSprite = "btn_green_45";
        }
    }
}

//科技排序
public class TechnoloValueComparer : IComparer<ProductItemValue>
{

    private static TechnoloValueComparer mInstance;
    public static TechnoloValueComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TechnoloValueComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// Compares by id only. Production ids below 19000204 sort before a control row. Two production
    /// ids on the same side of 19000204 compare by id. Any other pair compares as equal.
    /// </summary>
    public int Compare(ProductItemValue valueA, ProductItemValue valueB)
    {
        int compareValue = 0;
        //根据数据模型排序，数字越大越在前 ObjectA. CompareTo(ObjectB)

        if ((valueA.xmlNow is XmlProductionCenter) && valueA != null && (valueB.xmlNow is XmlCenter) && valueB.xmlNow != null && (valueA.xmlNow as XmlProductionCenter).id < 19000204)
        {
            compareValue = -1;
        }
        else if ((valueB.xmlNow is XmlProductionCenter) && valueB != null && (valueA.xmlNow is XmlCenter) && valueA.xmlNow != null && (valueB.xmlNow as XmlProductionCenter).id < 19000204)
        {
            compareValue = 1;
        }

        if (compareValue == 0)
        {
            if ((valueA.xmlNow is XmlProductionCenter) && valueA != null && (valueB.xmlNow is XmlProductionCenter) && valueB.xmlNow != null && (valueA.xmlNow as XmlProductionCenter).id < 19000204 && (valueB.xmlNow as XmlProductionCenter).id < 19000204)
            {
                compareValue = (valueA.xmlNow as XmlProductionCenter).id.CompareTo((valueB.xmlNow as XmlProductionCenter).id);
            }
            else if ((valueA.xmlNow is XmlProductionCenter) && valueA != null && (valueB.xmlNow is XmlProductionCenter) && valueB.xmlNow != null && (valueA.xmlNow as XmlProductionCenter).id > 19000203 && (valueB.xmlNow as XmlProductionCenter).id > 19000203)
            {
                compareValue = (valueA.xmlNow as XmlProductionCenter).id.CompareTo((valueB.xmlNow as XmlProductionCenter).id);
            }
        }

        return compareValue;
    }
}

public class TechnoloComparer : IComparer
{
    private static TechnoloComparer mInstance;
    public static TechnoloComparer Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new TechnoloComparer();
            }
            return mInstance;
        }
    }

    /// <summary>
    /// The arguments are passed in reverse order, which inverts TechnoloValueComparer for the
    /// non-generic Sort on ListCollection.
    /// </summary>
    public int Compare(object objA, object objB)
    {
        ProductItemValue valueA = objA as ProductItemValue;
        ProductItemValue valueB = objB as ProductItemValue;
        return TechnoloValueComparer.Instance.Compare(valueB, valueA);
    }
}
