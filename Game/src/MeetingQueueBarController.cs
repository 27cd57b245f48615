/*
 * Drives a single progress bar that counts down one upgrade queue and offers a speed-up button.
 * Show creates the bar once under a parent and keeps it in a static instance, through which other
 * code reads Time, assigns coolTime and calls OnClickSpeedUp. Assigning coolTime runs SetCoolTime,
 * which finds the upgraded item's table row by stype to get a title and full duration, stores the
 * remaining time and registers UpdateTime with the update manager; UpdateTime counts down, redraws
 * and, at zero, swaps the bar for a tip and raises "UPDATE_UPGRADE_QUEUE". Notifications for
 * speed-up success, fast clear and family assist adjust the remaining time or the button mode.
 */
using UnityEngine;

public class MeetingQueueBarController : Controller
{
    //唯一引用（伴随HomeCity）
    private static MeetingQueueBarController mInstance;

    //申请数据
    private ProductionCenterModel mProductionCenterModel;
    private CityModel mCityModel;
    private GlobalModel mGlobalModel;
    private FamilyModel mFamilyModel;

    //显示
    private UIProgressBar mProgressBar;
    /// <summary>
    /// Name passed to the fast popup, taken from the row found in SetCoolTime.
    /// </summary>
    private string mSpeedUpName = string.Empty;
    private UILabel mLblTime;
    private UILabel mLblProgressBarTitle;
    private UILabel mLblTips;
    private UIButton mBtnSpeedUp;
    private UILabel mLblSpeedUp;

    //数值
    private int mTime;
    /// <summary>
    /// Full duration, used as the denominator of the progress value.
    /// </summary>
    private int mMax;
    private int mSpeedUpLevel;
    /// <summary>
    /// Value 1 allows the family-assist mode; GetSendFamilyAssistSucceed resets it to 0.
    /// </summary>
    private int mQuick;
    private int mTid;
    private int mStype;

    protected override void Start()
    {
        mProductionCenterModel = ModelManager.GetModel<ProductionCenterModel>();

        mCityModel = ModelManager.GetModel<CityModel>();
        mCityModel.AddObserver("SPEED_QUEUE_METTING_SUCCEED", OnSpeedQueueMettingSucceed);

        mGlobalModel = ModelManager.GetModel<GlobalModel>();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
        mFamilyModel = ModelManager.GetModel<FamilyModel>();
        mFamilyModel.AddObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);

        mProgressBar = UnityHelper.Get<UIProgressBar>(transform, "ProgressBar");
        mLblTime = UnityHelper.GetLabel(mProgressBar, "Timer");
        mLblProgressBarTitle = UnityHelper.GetLabel(mProgressBar, "Title");
        mLblTips = UnityHelper.GetLabel(transform, "Tips");
        mLblTips.text = XmlModel.GetLanguage("mettingBusiness_upgrade_tips");

        mBtnSpeedUp = UnityHelper.GetButton(transform, "ProgressBar/SpeedUp");
        EventDelegate.Add(mBtnSpeedUp.onClick, OnClickSpeedUp);
        mLblSpeedUp = UnityHelper.GetLabel(mBtnSpeedUp, "Label");
        mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");

        base.Start();
    }

    protected override void OnDestroy()
    {
        if (mCityModel != null)
        {
            mCityModel.RemoveObserver("SPEED_QUEUE_METTING_SUCCEED", OnSpeedQueueMettingSucceed);
            mCityModel = null;
        }
        mProductionCenterModel = null;

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
            mGlobalModel = null;
        }

        if (mFamilyModel != null)
        {
            mFamilyModel.RemoveObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", GetSendFamilyAssistSucceed);
            mFamilyModel = null;
        }

        // The timer is removed so UpdateTime is not called after destruction, and clearing
        // mInstance makes the static members see no bar and lets Show build a new one.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        mInstance = null;

        base.OnDestroy();
    }

    private void GetSendFamilyAssistSucceed(object data)
    {
        // After an assist request succeeds the assist mode is turned off, so the button falls back
        // to free or paid speed-up.
        mQuick = 0;
        SetQuickType(mQuick);
    }
    private void OnSpeedQueueMettingSucceed(object data)
    {
        ASObject parms = data as ASObject;
        // Each value is unboxed with an int cast, which throws if the stored value is not an int.
        int item_id = (int)parms["item_id"];
        int num = (int)parms["num"];
        int free = (int)parms["free"];

        // An item reduces the time by the second underscore-separated field of its effect_type
        // times num, e.g. a field of 600 with num 2 removes 1200; without an item the queue is
        // finished at once and the next tick shows the tip.
        if (item_id > 0)
        {
            XmlEquip xml = XmlModel.Get<XmlEquip>(item_id);
            string[] effect_type = xml.effect_type.Split('_');
            mTime -= int.Parse(effect_type[1]) * num;
        }
        else
        {
            mTime = 0;
        }
        mGlobalModel.NotifyAnObserver("UpdateFastPopup", mTime);
        mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);

        // The success toast appears only when the free flag is 1.
        if (free == 1)
        {
            TextAlert.Show(XmlModel.GetLanguage("metting_jiasuchenggong"), Color.green, 45, null);
        }
    }
    private void OnFastClearCD(object obj)
    {
        // Fast-clear requests are ignored while the bar is hidden.
        if (!this.gameObject.activeInHierarchy) 
            return; 
        SFastClearCD item = (SFastClearCD)obj;

        if (this.gameObject.activeInHierarchy)
        {
            mCityModel.RequestSpeedqueue(0, 3, item.itemID, item.number, item.buyFlag, 0);
        }
    }

    public void SetQuickType(int quick = 1)
    {
        //公会加速
        if (mTime > 300 && quick == 1 && GlobalModel.GetUser().family_id > 0)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("city_queue_help");
            mBtnSpeedUp.normalSprite = "btn_orange_45";
        }
        //免费加速
        else if (mTime <= 300)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("produtionCenter_mianfeijiasu");
            mBtnSpeedUp.normalSprite = "btn_purple_45";
        }
        //点金加速
        else if (quick != 1 || GlobalModel.GetUser().family_id <= 0)
        {
            mLblSpeedUp.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");
            mBtnSpeedUp.normalSprite = "btn_green_45";
        }
    }

    public static void OnClickSpeedUp()
    {
        AudioManager.PlayButtonSound();
        // Static entry point for the formation list too; nothing happens when no bar exists.
        if (mInstance != null)
        {
            //公会加速
            if (mInstance.mTime > 300 && mInstance.mQuick == 1 && GlobalModel.GetUser().family_id > 0)
            {
                mInstance.mFamilyModel.DoSendFamilyAssist(3, mInstance.mStype, mInstance.mTid);
            }
            //免费加速
            else if (mInstance.mTime > 0 && mInstance.mTime < 300)
            {
                mInstance.mCityModel.RequestSpeedqueue(0, 3, 0, 0, 0, 1);
            }
            //点金加速
            else
            {
                // Passes the remaining time, name, level and 300, plus a flag that is false for
                // one particular tid.
                FastPopup.Show(mInstance.mTime, mInstance.mSpeedUpName, mInstance.mSpeedUpLevel, 300, mInstance.mTid != 19000035, EFastType.Normal);
            }
        }
    }

    protected override void CommitData()
    {
    }

    public static void Show(Transform parent, int depth = 10, float posX = 0, float posY = 0, float scale = 1)
    {
        // Only the first call creates the bar; later calls ignore the parent, position and scale.
        if (mInstance == null)
        {
            GameObject obj = AssetManager.LoadAtModule("MeetingQueueBar", "Meeting");
            GameObject go = (GameObject)GameObject.Instantiate(obj);
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(posX, posY, 0);
            go.transform.localScale = new Vector3(scale, scale, scale);
            go.GetComponent<UIPanel>().depth = depth;
            mInstance = go.GetComponent<MeetingQueueBarController>();
        }
    }

    public static void Hide()
    {
        if (mInstance != null)
        {
            // The bar is deactivated rather than destroyed, so mInstance and its state survive,
            // though SetCoolTime ignores updates while it is inactive.
            mInstance.gameObject.SetActive(false);
        }
    }

    public static void NoHide()
    {
        if (mInstance != null)
        {
            mInstance.gameObject.SetActive(true);
        }
    }

    private void SetCoolTime(TechColdTeamValue coolTime)
    {
        // Skips the update while the bar is hidden, leaving the old countdown running.
        if (mInstance == null || mInstance.gameObject.activeSelf == false) return;

        mStype = coolTime.stype;
        object data;
        int _stength = 0;
        if (mCityModel != null && mCityModel.mapStrength != null)
        {
            TownAllTechSpeedValue[] TechStengthList = mCityModel.mapStrength.kt;
            if (TechStengthList != null)
            {
                foreach (TownAllTechSpeedValue _aec in TechStengthList)
                {
                    _stength += _aec.num;
                }
            }
        }
        // Title, name and mMax are refreshed only for btype 3 with positive tid and ctime;
        // otherwise the previous values stay.
        if (coolTime.btype == 3 && coolTime.tid > 0 && coolTime.ctime > 0)
        {
            // Looks up the previous level's row, since lv is the level being reached: tid 7 at lv
            // 4 gives "7_3".
            string key = "" + coolTime.tid + "_" + (coolTime.lv - 1);
            if (coolTime.stype == 1)
            {
                data = XmlModel.Get<XmlConstruction>(key);
                if (data != null)
                {
                    mLblProgressBarTitle.text = (data as XmlConstruction).name + " " + XmlModel.GetLanguage("productionCenter_lv") + coolTime.lv;
                    mSpeedUpName = (data as XmlConstruction).name;
                    // Same scaling as the formation list: 600 with strength 200 gives 500.
                    mMax = Mathf.CeilToInt((data as XmlConstruction).time_required / (1 + _stength / 1000.0f));
                }
            }
            else if (coolTime.stype == 2)
            {
                data = XmlModel.Get<XmlTechnology>(key);
                if (data != null)
                {
                    mLblProgressBarTitle.text = (data as XmlTechnology).name + " " + XmlModel.GetLanguage("productionCenter_lv") + coolTime.lv;
                    mSpeedUpName = (data as XmlTechnology).name;
                    mMax = Mathf.CeilToInt((data as XmlTechnology).time_required / (1 + _stength / 1000.0f));
                }
            }
            else if (coolTime.stype == 3)
            {
                data = XmlModel.Get<XmlUpdateFormation>(key);
                if (data != null)
                {
                    mLblProgressBarTitle.text = (data as XmlUpdateFormation).name + " " + XmlModel.GetLanguage("productionCenter_lv") + coolTime.lv;
                    mSpeedUpName = (data as XmlUpdateFormation).name;
                    mMax = Mathf.CeilToInt((data as XmlUpdateFormation).time_required / (1 + _stength / 1000.0f));
                }
            }
            else if (coolTime.stype == 4)
            {
                data = XmlModel.Get<XmlWorldSoldier>(key);

                // Also fetches the new level's row; for one technology_id its name alone becomes
                // the title.
                XmlWorldSoldier xmlXmlWorldSoldier = XmlModel.Get<XmlWorldSoldier>("" + coolTime.tid + "_" + (coolTime.lv));
                if (data != null)
                {
                    if ((data as XmlWorldSoldier).technology_id == 19000035 && xmlXmlWorldSoldier != null)
                    {
                        mLblProgressBarTitle.text = xmlXmlWorldSoldier.name;
                    }
                    else
                    {
                        mLblProgressBarTitle.text = (data as XmlWorldSoldier).name + " " + XmlModel.GetLanguage("productionCenter_lv") + coolTime.lv;
                    }
                    mSpeedUpName = (data as XmlWorldSoldier).name;
                    mMax = Mathf.CeilToInt((data as XmlWorldSoldier).time_required / (1 + _stength / 1000.0f));
                }
            }
        }

        mSpeedUpLevel = coolTime.lv;
        mTime = coolTime.ctime;
        mQuick = coolTime.quick;
        mTid = coolTime.tid;
        // The initial button depends on time alone; SetQuickType further down can switch it to
        // assist.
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

        // Removing before adding keeps only one timer registered when the cool time is set
        // repeatedly.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        if (mTime > 0)
        {
            UpdateManager.GetInstance().AddTimerHandler(UpdateTime, 1, -1);
        }
        mLblTips.gameObject.SetActive(mTime <= 0);
        UITweenBar bar = UnityHelper.Get<UITweenBar>(transform, "ProgressBar");
        if (bar != null)
        {
            // A tween left from the previous countdown is removed so the bar jumps straight to the
            // new value.
            DestroyImmediate(bar);
        }
        if (mTime > 86400)
        {
            mLblTime.text = TimeHelper.GetStringAllDay(mTime);
        }
        else
        {
            mLblTime.text = TimeHelper.GetStringAllHour(mTime);
        }
        // Filled fraction, e.g. mMax 500 with 125 left gives 0.75.
        mProgressBar.value = ((float)(mMax - mTime) / mMax);
        mProgressBar.gameObject.SetActive(!mLblTips.gameObject.activeSelf);
        SetQuickType(mQuick);
        // Entries marked new do not raise "UPDATE_UPGRADE_QUEUE".
        if (!coolTime.isNew)
        {
            mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
        }
    }

    private void UpdateTime()
    {
        // At zero the tip replaces the bar, listeners are told the queue changed, and the timer
        // unregisters itself.
        if (mTime <= 0)
        {
            mLblTips.gameObject.SetActive(true);
            mProgressBar.gameObject.SetActive(false);
            mLblTime.text = TimeHelper.GetStringAllHour(mTime);
            mProgressBar.value = 0;

            mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateTime);
        }
        else
        {
            mTime--;
            // Day format applies from 86400 up; below it the hour format is used.
            if (mTime >= 86400)
            {
                mLblTime.text = TimeHelper.GetStringAllDay(mTime);
            }
            else
            {
                mLblTime.text = TimeHelper.GetStringAllHour(mTime);
            }
            // Tweens over one second to the next fraction so the bar moves smoothly between ticks.
            UITweenBar.Begin(mProgressBar, (float)(mMax - mTime) / mMax, 1.0f);

            SetQuickType(mQuick);
        }
    }

    /// <summary>
    /// Remaining time of the bar, read by the formation list to block new upgrades while the queue
    /// is busy.
    /// </summary>
    public static int Time { get { return mInstance.mTime; } }
    public static TechColdTeamValue coolTime
    {
        set
        {
            // Assignments are dropped when no bar has been shown.
            if (mInstance == null) return;
            mInstance.SetCoolTime(value);
        }
    }
}
