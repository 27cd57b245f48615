/*
 * Runs the barracks conscription panel. Start registers observers, builds a catalog of XmlSTrain
 * soldiers grouped by s_lv, configures the list and then asks the model for the arena view; the
 * "ArenaView" reply reaches DisplayView, which fills the army counts, the training countdown and
 * the soldier rows. The countdown re-schedules itself once per second through UpdateManager until
 * it reaches zero, then requests the view again. The isOpenFastPopup flag decides whether a later
 * "FastClearCD" notification is forwarded to the model. OnDestroy removes every observer and any
 * pending tick.
 */
using UnityEngine;

public class TrainingConscriptController : MonoBehaviour
{
    private const int SPRING_STRENGTH = 10;

    #region inspector

    [SerializeField]
    [Tooltip("城市士兵")]
    [Header("兵营数据")]
    private UILabel mLbCityArmy;

    [SerializeField]
    [Tooltip("医院士兵")]
    private UILabel mLbHospitalArmy;

    [SerializeField]
    [Tooltip("出征士兵")]
    private UILabel mLbFightArmy;

    [SerializeField]
    [Tooltip("粮食消耗")]
    private UILabel mLbConsumeArmy;

    [SerializeField]
    [Tooltip("部队列表")]
    [Header("部队数据")]
    private UIListContent mSoldierList;

    [SerializeField]
    [Tooltip("部队窗口")]
    private UIScrollView mSoldierView;

    [SerializeField]
    [Tooltip("无训练队列标签")]
    [Header("训练队列数据")]
    private UILabel mLbNoTrain;

    [SerializeField]
    [Tooltip("训练队列")]
    private UIProgressBar mTrainSlider;

    [SerializeField]
    [Tooltip("训练队列标签")]
    private UILabel mLbTrainNum;

    [SerializeField]
    [Tooltip("训练队列提示语标签")]
    private UILabel mLbTrainTip;

    [SerializeField]
    [Tooltip("训练队列提示语图标")]
    private UISprite mSptTrainTip;

    [SerializeField]
    [Tooltip("加速完成按钮")]
    private GameObject mBtnFast;

    [SerializeField]
    [Tooltip("文字节点")]
    private Transform mTranText;

    #endregion inspector

    /// <summary>
    /// Id of the soldier whose training popup was last opened; ShowTrainSuccess uses it to name the
    /// soldier.
    /// </summary>
    private int mLastOpenSoldier = 0;

    private XmlArena mXmlData;

    /// <summary>
    /// Current training queue; SetMaxCountTime overwrites its countTime with the full duration,
    /// which the slider then uses as the denominator.
    /// </summary>
    private ArenaTrainValue mTrainData;

    private TimeValue mCountTime;

    private TrainingModel mModel;

    private GlobalModel mGlobalModel;

    /// <summary>
    /// 缓存Cell数据信息
    /// </summary>
    private System.Collections.Generic.Dictionary<int, ArenaTrainSoldierValue> mDicItemData;

    /// <summary>
    /// 根据等级ID储存
    /// </summary>
    private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>> mDicTypeID;

    /// <summary>
    /// 关闭窗口时恢复是否打开快速升级弹出窗口
    /// </summary>
    private bool isOpenFastPopup;

    /// <summary>
    /// Soldier clicks are ignored while false; it turns false only when Start finds no map strength
    /// data, and true again once the request succeeds.
    /// </summary>
    private bool isHaveMapStengthtData = true;

    private void Start()
    {
        mModel = ModelManager.GetModel<TrainingModel>();
        // Observers are added before the OpenArenaView call at the end of Start, so the reply
        // reaches DisplayView.
        mModel.AddObserver("ArenaView", DisplayView);
        mModel.AddObserver("TrainSuccess", ShowTrainSuccess);
        mModel.AddObserver("DeleteSuccess", ShowDeleteSuccess);
        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);

        CityModel cityModel = ModelManager.GetModel<CityModel>();
        if (cityModel.mapStrength == null)
        {
            isHaveMapStengthtData = false;
            cityModel.AddOnceObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", (object o) =>
            {
                isHaveMapStengthtData = true;
            });
            cityModel.DoGetTownMapStengtht();
        }

        // The XmlArena config is chosen by the clv of building 22000005; it supplies Wounder for
        // the hospital label.
        mXmlData = XmlModel.Get<XmlArena>(cityModel.GetBuildDataById(22000005).clv);
        mDicItemData = new System.Collections.Generic.Dictionary<int, ArenaTrainSoldierValue>();
        mDicTypeID = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>();

        var datas = XmlModel.GetAll<XmlSTrain>();

        int maxLv = int.MinValue;
        foreach (var item in datas)
        {
            var value = new ArenaTrainSoldierValue();
            value.id = item.s_id;
            value.xml = item;
            // Dictionary.Add throws if two XmlSTrain rows share an s_id.
            mDicItemData.Add(value.id, value);

            if (!mDicTypeID.ContainsKey(item.s_lv))
            {
                mDicTypeID.Add(item.s_lv, new System.Collections.Generic.List<int>());
            }
            mDicTypeID[item.s_lv].Add(value.id);

            if (item.s_lv > maxLv)
            {
                maxLv = item.s_lv;
            }
        }

        foreach (var item in mDicTypeID)
        {
            // Ids are sorted ascending within each level so each row's order is fixed.
            item.Value.Sort();
        }

        mSoldierList.DataProvider = new ListCollection();
        // One row per level from 1 to the highest s_lv; SetSoldierPanel looks up every level in
        // that range, so a level with no entries makes the lookup throw.
        mSoldierList.childrenCount = maxLv;
        mSoldierList.ItemRenderer = AssetManager.LoadAtModule("Item/TrainSoldierListItemRenderer", "Training");
        mSoldierList.eventHandler = OnClickSoldier;

        var btnFast = mBtnFast.GetComponent<UIButton>();
        EventDelegate.Add(btnFast.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            isOpenFastPopup = true;
            // Passes the remaining seconds and the current tip text, and sets the flag so
            // OnFastClearCD will act on the result.
            FastPopup.Show(mCountTime.AllSecond, mLbTrainTip.text, int.MinValue, int.MinValue, true, EFastType.Traning);
        });

        var lbFast = UnityHelper.GetLabel(mBtnFast, "Label");
        lbFast.text = XmlModel.GetLanguage("arena_fast_confirm");

        mModel.OpenArenaView(EArenaType.City);
    }

    private void DisplayView(object obj)
    {
        var build = HomeController.GetBuildByName("Training");
        if (mGlobalModel.isTrainSoldier && build != null)
        {
            CityController.RemoveIdle(build);
            mGlobalModel.isTrainSoldier = false;
        }

        var arenaData = obj as ArenaOpenSoldierValue;
        // SetCounter runs first, so the timer and slider are set before the counts and rows.
        SetCounter(arenaData.trainValue);
        SetArenaData(arenaData);
        SetSoldierPanel(arenaData.soldierList);
        mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
    }

    private void SetCounter(ArenaTrainValue data)
    {
        mTrainData = data;
        // mCountTime comes from the remaining time the server sent; only afterwards is countTime
        // replaced by the full duration. Example: teainning_cd 10 and num 30 give 300; 120 seconds
        // left sets the slider to 1 - 120/300 = 0.6.
        mCountTime = TimeValue.CalculateTime(data.countTime);
        SetMaxCountTime();
        mGlobalModel.NotifyAnObserver("UpdateFastPopup", mCountTime.AllSecond);

        // Any pending tick is cancelled before a new one may be scheduled, so repeated views never
        // run two countdown chains.
        UpdateManager.GetInstance().RemoveDelayCall(CounterTrain);

        if (!mCountTime.IsEqualZero())
        {
            // The queue's string id is parsed and must exist in the catalog.
            var soldier = mDicItemData[int.Parse(mTrainData.id)].xml;
            mSptTrainTip.spriteName = soldier.photo;
            mLbTrainTip.text = string.Format(XmlModel.GetLanguage("arena_train_pro"), soldier.name, mTrainData.num);
            UpdateManager.GetInstance().DelayCall(CounterTrain, 1f);
        }

        mTrainSlider.value = 1 - (float)mCountTime.AllSecond / mTrainData.countTime;
        SetBottom();
    }

    private void CounterTrain()
    {
        // Decrements the remaining time on each one-second call.
        mCountTime--;
        SetBottom();
        if (!mCountTime.IsEqualZero())
        {
            UITweenBar.Begin(mTrainSlider, 1 - (float)mCountTime.AllSecond / mTrainData.countTime, 1f);
            UpdateManager.GetInstance().DelayCall(CounterTrain, 1f);
        }
        else
        {
            // At zero no further tick is scheduled; the view is requested again so fresh counts
            // and rows arrive.
            mModel.OpenArenaView(EArenaType.City);
            AudioManager.PlaySound("get_army");
            mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
        }
    }

    private void SetBottom()
    {
        // The fast button, tip icon and slider show only while training is in progress; otherwise
        // the no-training text appears.
        var needShow = !mCountTime.IsEqualZero();
        mBtnFast.SetActive(needShow);
        mLbNoTrain.text = needShow ? string.Empty : XmlModel.GetLanguage("arena_no_train");
        mSptTrainTip.gameObject.SetActive(needShow);

        mLbTrainNum.text = mCountTime.ToString();
        mTrainSlider.gameObject.SetActive(needShow);
    }

    private void SetArenaData(ArenaOpenSoldierValue data)
    {
        mLbCityArmy.text = FormatString("arena_city", data.cityArmy);
        // The hospital line has two placeholders, the second filled with mXmlData.Wounder.
        mLbHospitalArmy.text = FormatString("arena_hospital", data.hospitalArmy, mXmlData.Wounder);
        mLbFightArmy.text = FormatString("arena_fight", data.fightArmy);
        mLbConsumeArmy.text = FormatString("arena_consume", data.costNum);
    }

    private string FormatString(string xmlString, int num1, int num2 = int.MinValue)
    {
        // int.MinValue acts as "no second value", so only one number is formatted.
        if (num2 == int.MinValue)
        {
            return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1));
        }
        return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1), StringHelper.FormatNumber(num2));
    }

    private void SetSoldierPanel(ArenaSoldierValue[] datas)
    {
        // Tracks the highest level among unlocked soldiers the server sent, used for scrolling.
        int maxLv = int.MinValue;
        foreach (var soldier in datas)
        {
            if (mDicItemData.ContainsKey(soldier.id))
            {
                mDicItemData[soldier.id].data = soldier;
                if (!soldier.isLock && mDicItemData[soldier.id].xml.s_lv > maxLv)
                {
                    maxLv = mDicItemData[soldier.id].xml.s_lv;
                }
            }
            else
            {
                // Ids the catalog lacks are logged and skipped.
                Debug.LogError("前端没有后端士兵ID : " + soldier.id);
            }
        }

        mSoldierList.DataProvider.Clear();
        // Each row is the list of catalog entries for one level, in sorted id order; entries the
        // server did not send keep their previous data.
        for (int i = 1; i <= mSoldierList.childrenCount; i++)
        {
            var showData = new System.Collections.Generic.List<ArenaTrainSoldierValue>();
            foreach (var soldierID in mDicTypeID[i])
            {
                showData.Add(mDicItemData[soldierID]);
            }
            mSoldierList.DataProvider.Add(showData);
        }

        // Scrolls so the row for the highest unlocked level comes into view: with itemSize 100 and
        // maxLv 3 the panel moves 200 up.
        var endPosition = mSoldierView.transform.localPosition + new Vector3(0, mSoldierList.itemSize * (maxLv - 1));
        SpringPanel.Begin(mSoldierView.gameObject, endPosition, SPRING_STRENGTH);
    }

    private void SetMaxCountTime()
    {
        // A countTime of 0 means no training is running, so the duration is left unchanged.
        if (mTrainData.countTime == 0)
        {
            return;
        }
        mTrainData.countTime = mDicItemData[int.Parse(mTrainData.id)].xml.teainning_cd * mTrainData.num;
    }

    private void OnClickSoldier(string type, object data)
    {
        // Only "TrainPopup" events are handled, and only once map strength data is present.
        if ("TrainPopup" == type && isHaveMapStengthtData)
        {
            // Clears the flag so that "FastClearCD" results are not forwarded while the training
            // popup is in use.
            isOpenFastPopup = false;
            mLastOpenSoldier = (data as ArenaTrainSoldierValue).id;
            TrainingSoldierPopup.Show(data as ArenaTrainSoldierValue, mXmlData, mCountTime.AllSecond);
        }
    }

    private void OnFastClearCD(object obj)
    {
        // Acts only when the speed-up popup was opened from this panel and the panel is active in
        // the hierarchy.
        if (!isOpenFastPopup || !gameObject.activeInHierarchy)
        {
            return;
        }
        var fastValue = (SFastClearCD)obj;
        mModel.FastSoldierProcess(EArenaType.City, fastValue.itemID, fastValue.number, fastValue.buyFlag);
    }

    private void ShowTrainSuccess(object obj)
    {
        AudioManager.PlaySound("get_army");
        // A false payload shows the start message; true shows the success message with the name of
        // the last opened soldier.
        string msg = !((bool)obj) ? XmlModel.GetLanguage("arena_train_start")
            : string.Format(XmlModel.GetLanguage("arena_train_success"), mDicItemData[mLastOpenSoldier].xml.name);
        TextAlert.Show(msg, ColorConfig.Green, 45, null);
    }

    private void ShowDeleteSuccess(object obj)
    {
        TextAlert.Show(XmlModel.GetLanguage("arena_delete_success"), ColorConfig.Green, 45, null);
    }

    private void OnDestroy()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("ArenaView", DisplayView);
            mModel.RemoveObserver("TrainSuccess", ShowTrainSuccess);
            mModel.RemoveObserver("DeleteSuccess", ShowDeleteSuccess);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }
        // Cancels any pending tick so the countdown does not outlive the panel.
        UpdateManager.GetInstance().RemoveDelayCall(CounterTrain);
    }
}
