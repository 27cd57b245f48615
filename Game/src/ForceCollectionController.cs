/*
 * Runs the panel where the player spends diamonds (User.gold) to buy silver. Start finds the
 * widgets, subscribes to the model's "open_force_collection" and "force_collection" notifications,
 * and then asks the model to open, so the labels are filled by UpdataData only when the server
 * reply arrives. A buy button checks the diamond price and the free warehouse room, then sends a
 * request; its reply comes back through ForceCollectionSuccess, which animates the new totals,
 * shows a floating text and re-runs UpdataData. The silver multiplier in rate is decided once, on
 * the first update.
 */
using System;
using UnityEngine;
using System.Collections;


public class ForceCollectionController : Controller
{
    private ForceCollectionModel mForceCollectionModel;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;

    private UILabel mLblGold;
    private UILabel mLblGoldUnit;
    private UIProgressBar mProgressBarGold;
    private UILabel mLblDiamond;

    private UILabel mLlblPlayerLv;
    private UILabel mLlblPlayerLvNum;

    private UILabel mLblCollectionOnceNumber;
    private UILabel mLblCollectionTenTimesNumber;

    private UIButton mBtnForceCollectionOnce;
    private UIButton mBtnForceCollectionTenTimes;

    private UILabel mLblBtnForceCollectionOnceNum;
    private UILabel mLblBtnForceCollectionOnceInfo;
    private UILabel mLblBtnForceCollectionTenTimesNum;
    private UILabel mLblBtnForceCollectionTenTimesInfo;
    
    private UILabel mLblInfo;
    private GameObject mLabelPrefab;
    private UIPanel mTextPanel;


    private UILabel mLblTodayForceCollectionNumber;

    /// <summary>
    /// Set true at the end of UpdataData; while it and isForce are both true the buy buttons return
    /// at once.
    /// </summary>
    private bool mIsOpen;
    private UIButton mBgClose;
    private UILabel mLblOneInfo;
    private UILabel mLblTenTimesInfo;

    /// <summary>
    /// The buy_times of the last XmlBuyCoinCost row, set in Start; purchase counts above it reuse
    /// that row's cost.
    /// </summary>
    private int maxNum;
    /// <summary>
    /// Vault size of the XmlWarehouse row picked in Start, used as the denominator of the silver
    /// progress bar.
    /// </summary>
    private int mGoldMax;

    /// <summary>
    /// Time-window string from the server, read only on the first update.
    /// </summary>
    private string mAtionTimes;
    /// <summary>
    /// -1 means not yet decided; UpdataData sets it to 1, or to the server's rate when now is
    /// inside the window, and never changes it after that.
    /// </summary>
    private int rate = -1;

	protected override void Start()
    {
        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mForceCollectionModel = ModelManager.GetModel<ForceCollectionModel>();
        // Both handlers must be subscribed before OpenForceCollection below, because its reply
        // reaches this controller only through them; OnDestroy removes them.
        mForceCollectionModel.AddObserver("open_force_collection", UpdataData);
        mForceCollectionModel.AddObserver("force_collection", ForceCollectionSuccess);
        mCityModel = ModelManager.GetModel<CityModel>();

        mLblGold = UnityHelper.GetLabel(transform, "LabelGold");
        mProgressBarGold = UnityHelper.GetObject(mLblGold, "Bg").GetComponent<UIProgressBar>();
        
        mLblGoldUnit = UnityHelper.GetLabel(transform, "LabelGoldUnit");
        // The unit is fixed here; UpdataData and ForceCollectionSuccess only show or hide it.
        mLblGoldUnit.text = "K";

        mLblDiamond = UnityHelper.GetLabel(transform, "LabelDiamond");


        mLlblPlayerLv = UnityHelper.GetLabel(transform, "LabelLv");
        mLlblPlayerLvNum = UnityHelper.GetLabel(transform, "LabelLvNum");

        mLblCollectionOnceNumber = UnityHelper.GetLabel(transform, "LabelOnce");
        mLblCollectionTenTimesNumber = UnityHelper.GetLabel(transform, "LabelTenTimes");

        mBtnForceCollectionOnce = UnityHelper.GetButton(transform, "ButtonOnce");
        EventDelegate.Add(mBtnForceCollectionOnce.onClick,ForceCollectionOnce);
        mBtnForceCollectionTenTimes = UnityHelper.GetButton(transform, "ButtonTenTimes");
        EventDelegate.Add(mBtnForceCollectionTenTimes.onClick, ForceCollectionTenTimes);
        mLblBtnForceCollectionOnceNum = UnityHelper.GetLabel(mBtnForceCollectionOnce, "LabelNum");
        mLblBtnForceCollectionOnceInfo = UnityHelper.GetLabel(mBtnForceCollectionOnce, "Label");
        mLblBtnForceCollectionTenTimesNum = UnityHelper.GetLabel(mBtnForceCollectionTenTimes, "LabelNum");
        mLblBtnForceCollectionTenTimesInfo = UnityHelper.GetLabel(mBtnForceCollectionTenTimes, "Label");

        mLblTodayForceCollectionNumber = UnityHelper.GetLabel(transform, "LabelCollectionNumber");
        mLblOneInfo = UnityHelper.GetLabel(transform, "LabelOneInfo");
        mLblOneInfo.text = XmlModel.GetLanguage("force_lbl_one_info");

        mLblTenTimesInfo = UnityHelper.GetLabel(transform, "LabelTenTimesInfo");
        mLblTenTimesInfo.text = XmlModel.GetLanguage("force_lbl_ten_info");

        EventDelegate.Add(UnityHelper.GetButton(transform, "btnClose").onClick,OnClose);
        // A click on the root object also closes the panel.
        UIEventListener.Get(gameObject).onClick = (go) => {
            OnClose();
        };

        mLblInfo = UnityHelper.GetLabel(transform, "LabelInfo");

        // Prefab that ShowLabel clones for each floating gain text.
        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        mTextPanel = UnityHelper.GetObject(transform, "PanelInfo").GetComponent<UIPanel>();

        // The XmlWarehouse row id is the clv of building 22000003 plus one, e.g. clv 4 reads row
        // 5.
        int maxID = (mCityModel.GetBuildDataById(22000003).clv + 1);
        mGoldMax = (XmlModel.Get("XmlWarehouse", maxID) as XmlWarehouse).vault;


        // Sends the request only; the labels stay unset until the reply calls UpdataData.
        mForceCollectionModel.OpenForceCollection();

        ArrayList xmllist = XmlModel.GetAll("XmlBuyCoinCost");

        // Takes the last row of the table as the row that holds the cap.
        XmlBuyCoinCost xmlCost = xmllist[xmllist.Count - 1] as XmlBuyCoinCost;

        maxNum = xmlCost.buy_times;

        if (GlobalModel.GetInstance().isInGuide)
        {
            ModelManager.GetModel<GuideModel>().NotifyAnObserver("OpenForce");
        }
    }

    private PresultForceCollectionValue value;
    private int goldNum;
    /// <summary>
    /// Fills every label from the server value plus the user's current silver and diamonds. It is
    /// called with the open reply and again with each purchase reply, and data must be a
    /// PresultForceCollectionValue because value.listvo is read at once.
    /// </summary>
    private void UpdataData(System.Object data = null)
    {
        value = data as PresultForceCollectionValue;

        int toDay = value.listvo.proc; //今天总共兑换的金币次数

        mLblTodayForceCollectionNumber.text = XmlModel.GetLanguage("force_collection_today_num")+toDay.ToString();

        // Above 1000 silver the label shows whole thousands by integer division, e.g. 25400 shows
        // "25" with the unit; at 1000 or less the exact number shows without it.
        if (mGlobalModel.User.silver > 1000)
        {
            mLblGold.text = (mGlobalModel.User.silver / 1000).ToString();
        }
        else
        {
            mLblGold.text = mGlobalModel.User.silver.ToString();
        }

        if (mGlobalModel.User.silver > 1000)
        {
            mLblGoldUnit.gameObject.SetActive(true);
        }
        else
        {
            mLblGoldUnit.gameObject.SetActive(false);
        }
        // The float cast keeps the fraction, e.g. 25400 silver over a 50000 vault gives 0.508.
        mProgressBarGold.value = mGlobalModel.User.silver / (float)mGoldMax;

        mLblDiamond.text = mGlobalModel.User.gold.ToString();

        mLlblPlayerLv.text = XmlModel.GetLanguage("force_collection_player_lv");
        mLlblPlayerLvNum.text = value.listvo.level.ToString();

        // Silver given by one purchase at the player's level, before rate.
        goldNum = (XmlModel.Get("XmlBuyCoin", value.listvo.level) as XmlBuyCoin).get_coin; //兑换1次金币数量
        if (rate == -1)
        {
            rate = 1;
            mAtionTimes = value.listvo.time_str;
            // A null or empty window keeps rate at 1; otherwise the server rate applies only when
            // CheckIsRateGold finds the current time inside the window.
            if (mAtionTimes != null && !mAtionTimes.Equals(string.Empty))
            {
                if (CheckIsRateGold())
                    rate = int.Parse(value.listvo.rate);
            }
        }

        // With goldNum 500 and rate 2 the labels read 1000 and 10000.
        mLblCollectionOnceNumber.text = (goldNum*rate).ToString();
        mLblCollectionTenTimesNumber.text = (goldNum*10*rate).ToString(); //可兑换的10次金币数量
        

        int btnNum;
        int cumCoinNum;
        // The next purchase costs the row matching today's count, or the maxNum row once the count
        // passes the cap.
        btnNum = toDay <= maxNum ? (XmlModel.Get("XmlBuyCoinCost", toDay) as XmlBuyCoinCost).cost_num : (XmlModel.Get("XmlBuyCoinCost", maxNum) as XmlBuyCoinCost).cost_num;
        mLblBtnForceCollectionOnceNum.text = btnNum.ToString(); //兑换1次所需的钻石
         
        // The ten-purchase price sums rows toDay through toDay+9, each clamped to maxNum; e.g.
        // toDay 8 with maxNum 10 adds rows 8, 9 and 10, then row 10 seven more times.
        cumCoinNum = 0;
        for (int i = 0; i < 10; i++)
        {
            if ((toDay + i) > maxNum)
            {
                cumCoinNum += (XmlModel.Get("XmlBuyCoinCost", maxNum) as XmlBuyCoinCost).cost_num;
            }
            else {
                cumCoinNum += (XmlModel.Get("XmlBuyCoinCost", toDay+i) as XmlBuyCoinCost).cost_num;
            }
        }
        mLblBtnForceCollectionTenTimesNum.text = cumCoinNum.ToString();

        mLblBtnForceCollectionOnceInfo.text = XmlModel.GetLanguage("force_collection_button");
        mLblBtnForceCollectionTenTimesInfo.text = XmlModel.GetLanguage("force_collection_button")+"*10";

        mLblInfo.text = XmlModel.GetLanguage("force_collection_info");

        mIsOpen = true;
    }

    /// <summary>
    /// Purchase count of the last request sent, 1 or 10, used to size the floating gain text.
    /// </summary>
    private int mForceNum;

    /// <summary>
    /// Set when a request goes out and cleared by the delayed call queued in
    /// ForceCollectionSuccess.
    /// </summary>
    private bool isForce = false;

    void ForceCollectionOnce()
    {
        if (isForce&&mIsOpen)
        {
            return;
        }
        // The price is parsed back from the label UpdataData wrote, so that label must hold a
        // plain number.
        if (int.Parse(mLblBtnForceCollectionOnceNum.text) > GlobalModel.GetUser().gold)
        {
            IsGoToGemShop();
            return;
        }

        XmlWarehouse xmlResourceVault = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().GetBuildDataById(22000003).clv + 1) as XmlWarehouse;
        // Free room is vault minus current silver; e.g. vault 50000 with 49800 silver leaves 200,
        // which blocks a purchase when goldNum is 500.
        if (xmlResourceVault.vault - GlobalModel.GetUser().silver < goldNum)
        {
            // When storageLevel is below townLevel the alert offers a button that opens the
            // Storage window on choice 1; otherwise only a message shows.
            if (mCityModel.storageLevel < mCityModel.townLevel)
            {
                Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku"), string.Empty, 3, null, (detail) =>
                {
                    if (detail == 1)
                    {
                        Window.Show("Storage");
                    }
                });
            }
            else
            {
                LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
            }
            return;
        }

        // The model sends the request; flags are set after it so the reply handler can read
        // mForceNum.
        mForceCollectionModel.ForceCollection(1);
        mForceNum = 1;
        isForce = true;
    }

    /// <summary>
    /// Works as ForceCollectionOnce but uses the ten-purchase price label and needs room for
    /// goldNum times 10.
    /// </summary>
    void ForceCollectionTenTimes()
    {
        if (isForce && mIsOpen)
        {
            return;
        }
        if (int.Parse(mLblBtnForceCollectionTenTimesNum.text) > GlobalModel.GetUser().gold)
        {
            IsGoToGemShop();
            return;
        }

        XmlWarehouse xmlResourceVault = XmlModel.Get("XmlWarehouse", ModelManager.GetModel<CityModel>().GetBuildDataById(22000003).clv+1) as XmlWarehouse;
        if (xmlResourceVault.vault-GlobalModel.GetUser().silver < goldNum*10)
        {
            if (mCityModel.storageLevel < mCityModel.townLevel)
            {
                Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku"), string.Empty, 3, null, (detail) =>
                {
                    if (detail == 1)
                    {
                        Window.Show("Storage");
                    }
                });
            }
            else
            {
                LabelAlert.Show(ActionResult.PrintMsg("100_10_2"));
            }
            return;
        }

        mForceCollectionModel.ForceCollection(10);
        mForceNum = 10;
        isForce = true;
    }

    /// <summary>
    /// Handles the purchase reply. The totals come from GlobalModel and tween over one second; the
    /// gain text uses get_coin at the level in the previous value times mForceNum times rate, so it
    /// must run before UpdataData replaces value.
    /// </summary>
    private void ForceCollectionSuccess(System.Object data)
    {
        AudioManager.PlaySound("get_gold");
        if (mGlobalModel.User.silver >1000)
        {
            UITweenNumber.Begin(mLblGold, mGlobalModel.User.silver/1000, 1f);
        }
        else {
            UITweenNumber.Begin(mLblGold, mGlobalModel.User.silver, 1f);
        }

        if (mGlobalModel.User.silver > 1000)
        {
            mLblGoldUnit.gameObject.SetActive(true);
        }
        else
        {
            mLblGoldUnit.gameObject.SetActive(false);
        }
        UITweenNumber.Begin(mLblDiamond, mGlobalModel.User.gold, 1f);
        UITweenBar.Begin(mProgressBarGold, mGlobalModel.User.silver / (float)mGoldMax, 1f);

        ShowLabel(string.Format(XmlModel.GetLanguage("force_coin"), (((XmlModel.Get("XmlBuyCoin", value.listvo.level) as XmlBuyCoin).get_coin) * mForceNum*rate)), new Color(0, 255, 0));

        UpdataData(data);
        // isForce is cleared only after this delay, so buttons stay blocked until then.
        UpdateManager.GetInstance().DelayCall(() =>
        {
            isForce = false;           
        }, 1);
    }

    private void IsGoToGemShop(System.Object data = null)
    {
        // Choice 1 of the alert opens the Pay module.
        Alert.Show(XmlModel.GetLanguage("tavern_holy_water_gem_shop_info"), XmlModel.GetLanguage("com_tips"), 3, null,
            (detail) =>
            {
                if (detail == 1)
                {
                    ModuleManager.Show("Pay");
                }
            });
    }

    protected override void OnDestroy()
    {
        // The null check covers an object destroyed before Start assigned the model.
        if (mForceCollectionModel != null)
        {
            mForceCollectionModel.RemoveObserver("open_force_collection", UpdataData);
            mForceCollectionModel.RemoveObserver("force_collection", ForceCollectionSuccess);
        }
    }

    protected void ShowLabel(string text, Color color)
    {
        // Creates the floating text at the origin of the text panel with unit scale, then colours
        // it and starts a one-second tween.
        GameObject obj = GameObject.Instantiate(mLabelPrefab) as GameObject;
        obj.transform.parent = transform;
        obj.transform.parent = mTextPanel.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        UIBattleLabel label = obj.GetComponent<UIBattleLabel>();
        label.label.color = color;
        label.label.text = text;
        label.StartTween(1f);
    }

    protected override void OnClose()
    {
        AudioManager.PlayCloseSound();
        ModuleManager.Hide();
    }

    /// <summary>
    /// Splits time_str on spaces and reads tokens 0 and 1 as the start date and time and tokens 3
    /// and 4 as the end, skipping token 2; the result is true only when TimeHelper.ticks lies
    /// strictly between them.
    /// </summary>
    private bool CheckIsRateGold() {
        string[] tokens = value.listvo.time_str.Split(' ');
       int startTime= timeToSc(tokens[0],tokens[1]);
        int endTime = timeToSc(tokens[3], tokens[4]);
        if (startTime < TimeHelper.ticks && TimeHelper.ticks < endTime)
            return true;
        return false;
    }

    /// <summary>
    /// Reads dayStr as year-month-day and timeStr as hour:minute, with seconds set to zero, and
    /// converts the result through TimeHelper.ConvertDateTimeInt into an int on the same scale as
    /// TimeHelper.ticks.
    /// </summary>
    private int timeToSc(string dayStr,string timeStr) {
        string[] dt = dayStr.Split('-');
        string[] sj = timeStr.Split(':');
        DateTime a =new DateTime(int.Parse(dt[0]), int.Parse(dt[1]), int.Parse(dt[2]), int.Parse(sj[0]), int.Parse(sj[1]), 0);
        return (int)TimeHelper.ConvertDateTimeInt(a);
    }
}
