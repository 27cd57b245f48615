/*
 * Runs a collection tab that sends three kinds of requests to the models: collecting from two
 * groups of buildings, a recruit action with a cooldown, and a paid claim that can be used once.
 * Start wires the buttons, fills the counts from HomeController's buildings and asks GlobalModel
 * for levy info; the reply sets the cooldown and the uses left. Each model answers through an
 * observer that refreshes the labels. curBuildId remembers which collect button was pressed, so
 * CollectCallBack knows what to clear and disable, and a one-second timer counts down the shared
 * time field.
 */
using UnityEngine;

public class ProcessCollectController : TabView
{
    private CityModel mCityModel;
    private TrainingModel mTrainModel;
    private GlobalModel mGlobalModel;

    private UIButton mBtnZheng;
    private UIButton mBtnZhan;
    private UIButton mBtnZhao;
    private UIButton mBtnGet;

    private UILabel mLblZhao;

    private UILabel mLblLeng;
    /// <summary>
    /// Cooldown seconds left. It reaches -1 once the countdown finishes, and OnClickZhao sends a
    /// request only while it is 0 or below.
    /// </summary>
    int time;

    private UILabel mLblLeave;
    private UILabel mLblLing;

    private UILabel mLblLiangNum;
    private UILabel mLblGoldNum;

    //当前可领取的建筑
    private int curBuildId;
    /// <summary>
    /// Set in OnDestroy so that a collect reply arriving after the view closes schedules no button
    /// re-enable.
    /// </summary>
    bool isReturn;

    private GameObject mTweenObj;

    private UILabel mLblBao;
    private UILabel mLblGold;

    protected override void Start()
    {
        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("CollectionProc", CollectCallBack);
        mCityModel.AddObserver("GetOfficePaid", GetPaidCallBack);

        mTrainModel = ModelManager.GetModel<TrainingModel>();
        mTrainModel.AddObserver("RescuitBing", recuitCallBack);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("GetInfo", openViewCallBack);

        mTweenObj = UnityHelper.GetObject(transform, "All");
        // The slide-in from below plays only the first time this tab opens in a ProcessController
        // window. The flag is then cleared, so later tab switches show the tab in place.
        // mTabData.window must be a ProcessController, or the casts throw.
        if (((ProcessController)mTabData.window).isFirstCollect)
        {
            mTweenObj.transform.localPosition = new Vector3(0, -Config.RealHeight, 0);
            TweenPosition move = TweenPosition.Begin(mTweenObj, 0.25f, Vector3.zero);
            move.RemoveOnFinished();
        }
        ((ProcessController)mTabData.window).isFirstCollect = false;

        mLblLeng = UnityHelper.GetLabel(transform, "All/zhao/leng");
        mLblLeave = UnityHelper.GetLabel(transform, "All/zhao/leave");
        mLblLing = UnityHelper.GetLabel(transform, "All/get/leave");
        // Shows "1 / 1" in white while the paid claim is still available, and "0 / 1" in red once
        // it is claimed.
        mLblLing.text = (!mCityModel.isPaid ? "[ffffff]1" : "[ff0000]0") + " / 1[-]"; ;

        mLblLiangNum = UnityHelper.GetLabel(transform, "All/zhengLiang/num");
        mLblLiangNum.text = Mathf.FloorToInt(HomeController.GetBuildByName("Farm").curNum) + "";
        mLblGoldNum = UnityHelper.GetLabel(transform, "All/zhengGold/num");
        // The four houses are summed first and floored once: 2.6 + 1.6 + 0 + 0 shows 4, not 3.
        float num = Mathf.FloorToInt(HomeController.GetBuildByName("House").curNum
            + HomeController.GetBuildByName("House1").curNum
            + HomeController.GetBuildByName("House2").curNum
            + HomeController.GetBuildByName("House3").curNum);
        mLblGoldNum.text = num + "";

        mBtnZheng = UnityHelper.GetButton(transform, "All/zhengLiang");
        EventDelegate.Add(mBtnZheng.onClick, OnClickZhengLiang);
        UnityHelper.GetLabel(mBtnZheng.transform, "Label").text = XmlModel.GetLanguage("camp_zhengLiang");

        mBtnZhan = UnityHelper.GetButton(transform, "All/zhengGold");
        EventDelegate.Add(mBtnZhan.onClick, OnClickZhengGold);
        UnityHelper.GetLabel(mBtnZhan.transform, "Label").text = XmlModel.GetLanguage("camp_zheng");

        mBtnZhao = UnityHelper.GetButton(transform, "All/zhao");
        EventDelegate.Add(mBtnZhao.onClick, OnClickZhao);
        mLblZhao = UnityHelper.GetLabel(mBtnZhao, "Label");
        mLblZhao.text = XmlModel.GetLanguage("arena_yibing");

        mBtnGet = UnityHelper.GetButton(transform, "All/get");
        EventDelegate.Add(mBtnGet.onClick, OnClickGet);
        UnityHelper.GetLabel(mBtnGet.transform, "Label").text = XmlModel.GetLanguage("town_ling");

        isReturn = false;

        mLblBao = UnityHelper.GetLabel(transform, "bao/Label");
        mLblGold = UnityHelper.GetLabel(transform, "gold/Label");
        SetLabelData();
        // the levy's cooldown and count come to openViewCallBack ("GetInfo")
        mGlobalModel.RequestLevyInfo();
        base.Start();
    }

    private void SetLabelData()
    {
        mLblBao.text = GlobalModel.GetUser().gold.ToString();
        mLblGold.text = GlobalModel.GetUser().silver.ToString();

    }

    protected override void OnDestroy()
    {
        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("CollectionProc", CollectCallBack);
            mCityModel.RemoveObserver("GetOfficePaid", GetPaidCallBack);
        }
        if (mTrainModel != null)
        {
            mTrainModel.RemoveObserver("RescuitBing", recuitCallBack);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("GetInfo", openViewCallBack);
        }

        // Stops the cooldown timer so it no longer updates this view's label.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        isReturn = true;
    }

    void openViewCallBack(object data)
    {
        // data must be a ResultCollectionArmyValue; coldtime is the cooldown in seconds.
        ResultCollectionArmyValue ResultCollectionArmyValue = data as ResultCollectionArmyValue;
        time = ResultCollectionArmyValue.coldtime;
        StartServerTime(time);

        XmlBuild officeBuilding = XmlModel.Get<XmlBuild>(22000008);
        XmlBuild armyCamp = XmlModel.Get<XmlBuild>(22000005);
        // Each button appears only once the user's level reaches the open_point of its building
        // entry.
        mBtnZheng.gameObject.SetActive(mGlobalModel.User.level >= officeBuilding.open_point);
        mBtnZhao.gameObject.SetActive(mGlobalModel.User.level >= armyCamp.open_point);
        // Shows 8 minus proc_num out of 8, in white when proc_num is above 0 and in red when it is
        // 0: proc_num 3 gives "5/8".
        mLblLeave.text = (ResultCollectionArmyValue.proc_num > 0 ? "[ffffff]" : "[ff0000]") + (8 - ResultCollectionArmyValue.proc_num) + "/8[-]";
        SetLabelData();

    }
    void GetPaidCallBack(object data)
    {
        mLblLing.text = "[ff0000]0 / 1[-]";
        SetLabelData();
    }

    void OnClickZhengLiang()
    {
        XmlWarehouse xw = XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel);
        // Collects only while forage is below the granary capacity of the current storage level.
        // At or over it the player gets a notice, and when the storage level is below the town
        // level the alert's confirm opens the Storage window.
        if (GlobalModel.GetUser().forage < xw.granary)
        {
            // The same id that openViewCallBack uses for this button's open_point; CollectCallBack
            // and SetButtonsState branch on it.
            curBuildId = 22000008;
            mCityModel.RequestCollectionProc(curBuildId, 0);
        }
        else
        {
            if (mCityModel.storageLevel < mCityModel.townLevel)
                Alert.Show(ActionResult.PrintMsg("100_10_3") + "\n" + XmlModel.GetLanguage("town_shengjicangku"), string.Empty, 3, null, (detail) =>
                {
                    if (detail == Alert.AlertDetail.Confirm)
                    {
                        Window.Show("Storage");
                    }
                });
            else
                LabelAlert.Show(ActionResult.PrintMsg("100_10_3"), null, 1.5f, 888);
        }
    }
    void OnClickZhengGold()
    {
        XmlWarehouse xw = XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel);
        // Follows the same rule as OnClickZhengLiang, comparing silver with the vault capacity.
        if (GlobalModel.GetUser().silver < xw.vault)
        {
            curBuildId = 22000004;
            mCityModel.RequestCollectionProc(curBuildId, 1);
        }
        else
        {
            if (mCityModel.storageLevel < mCityModel.townLevel)
                Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku"), string.Empty, 3, null, (detail) =>
                {
                    if (detail == Alert.AlertDetail.Confirm)
                    {
                        Window.Show("Storage");
                    }
                }, null, null, false);
            else
                LabelAlert.Show(ActionResult.PrintMsg("100_10_2"), null, 1.5f, 888);
        }
    }

    void CollectCallBack(object data)
    {
        LabelAlert.Show(XmlModel.GetLanguage("camp_show"), null, 1.5f, 888);
        SetLabelData();
        // Disables only the pressed collect button, chosen by curBuildId, then blanks its count
        // and clears its buildings' flags.
        SetButtonsState(false);
        if (curBuildId == 22000008)
        {
            mLblLiangNum.text = "0";
            HomeController.GetBuildByName("Farm").ClearFlag(0);
        }

        else
        {
            mLblGoldNum.text = "0";
            HomeController.GetBuildByName("House").ClearFlag(0);
            HomeController.GetBuildByName("House1").ClearFlag(0);
            HomeController.GetBuildByName("House2").ClearFlag(0);
            HomeController.GetBuildByName("House3").ClearFlag(0);
        }
        // The re-enable runs three seconds later. If the view is destroyed in between,
        // SetButtonsState's Unity null checks keep it from touching the destroyed buttons.
        if (!isReturn)
        {
            UpdateManager.GetInstance().DelayCall(() =>
                {
                    SetButtonsState(true);
                }, 3f);
        }
    }

    void SetButtonsState(bool isEnable)
    {
        // curBuildId starts at 0, so before any collect neither button changes.
        if (curBuildId == 22000004)
        {
            if (mBtnZhan)
            {
                mBtnZhan.enabled = isEnable;
            }
        }
        else if (curBuildId == 22000008)
        {
            if (mBtnZheng)
            {
                mBtnZheng.enabled = isEnable;
            }
        }
    }

    /// <summary>
    /// Shows the first value at once, then ticks every second; removing the handler before adding
    /// it keeps only one registered.
    /// </summary>
    void StartServerTime(long time)
    {
        if (time > 0)
        {
            UpdateServerTime();
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
            UpdateManager.GetInstance().AddTimerHandler(UpdataCountDownTime, 1, -1);
        }
        else
        {
            mLblLeng.text = XmlModel.GetLanguage("arena_leng") + "00:00";
        }
    }
    void UpdataCountDownTime()
    {
        UpdateServerTime();
        // Stops after 00:00 has been shown. With time 1, StartServerTime shows 00:01 and the first
        // tick shows 00:00, leaving time at -1 and removing the handler.
        if (time < 0)
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdataCountDownTime);
        }
    }

    void UpdateServerTime()
    {
        // Shows the minutes and seconds within the hour, then decrements: 125 shows "02:05" and
        // leaves 124.
        mLblLeng.text = XmlModel.GetLanguage("arena_leng") + string.Format("{0:00}:{1:00}", (time % 3600) / 60, (time % 3600) % 60);
        time--;
    }

    void recuitCallBack(object data)
    {
        ResultCollectionArmyValue ResultCollectionArmyValue = data as ResultCollectionArmyValue;
        LabelAlert.Show(XmlModel.GetLanguage("city_zheng"), null, 1.5f, 888);
        // After a recruit, the cooldown and the uses left are refreshed as in openViewCallBack.
        time = ResultCollectionArmyValue.coldtime;
        StartServerTime(time);
        mLblLeave.text = (ResultCollectionArmyValue.proc_num > 0 ? "[ffffff]" : "[ff0000]") + (8 - ResultCollectionArmyValue.proc_num) + "/8[-]";
        SetLabelData();
    }

    void OnClickZhao()
    {
        // While the cooldown is running, the request is blocked and a notice is shown instead.
        if (time > 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("8_11"), null, 1.5f, 888);
        }
        else
            mTrainModel.RequestRescuit();
    }

    void OnClickGet()
    {
        XmlWarehouse xw = XmlModel.Get<XmlWarehouse>(mCityModel.storageLevel);

        // The paid claim is refused while silver is at or over the vault capacity, with the same
        // storage alert as silver collection.
        if (GlobalModel.GetUser().silver < xw.vault)
        {
            mCityModel.RequestGetOfficePaid();
        }
        else
        {
            if (mCityModel.storageLevel < mCityModel.townLevel)
                Alert.Show(ActionResult.PrintMsg("100_10_2") + "\n" + XmlModel.GetLanguage("town_shengjicangku"), string.Empty, 3, null, (detail) =>
                {
                    if (detail == Alert.AlertDetail.Confirm)
                    {
                        Window.Show("Storage");
                    }
                });
            else
                LabelAlert.Show(ActionResult.PrintMsg("100_10_2"), null, 1.5f, 888);
        }
    }
}
