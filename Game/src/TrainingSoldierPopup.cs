/*
 * Shows the training popup for one soldier type, where the player picks how many to train, sees
 * the resource, food and time costs, and starts normal or gem-paid training. Show creates the
 * popup and fills in the soldier, arena and timer data before Unity runs Start. Start builds the
 * UI and subscribes to model notifications. DisplayTranView, SetResourceInfo and
 * SetResourceDisplay work out how many units the player can afford. OnSliderChange turns the
 * slider position into costs and a training time. While a countdown is running, new training is
 * blocked and a speed-up prompt is offered instead. OnClose removes the subscriptions and stops
 * the countdown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrainingSoldierPopup : Popup
{
    private const int DEFAULT_CHANGE = 1;
    private const int INDEX_OFFSET = 26;

    [SerializeField][Tooltip("该兵种拥有数量")]
    private UILabel mLbSoldierNum;
    [SerializeField][Tooltip("解雇士兵按钮")]
    private UIButton mBtnSub;
    [SerializeField][Tooltip("该兵种粮食消耗")]
    private UILabel mLbSoldierCost;
	[SerializeField][Tooltip("训练兵种拖动条")]
    private UISlider mTrainSlider;
    [SerializeField][Tooltip("训练兵种拖动条加按钮")]
    private UIButton mBtnAddSlider;
    [SerializeField][Tooltip("训练兵种拖动条减按钮")]
    private UIButton mBtnSubSlider;
    [SerializeField][Tooltip("训练兵种拖动条标签")]
    private UILabel mLbSlider;
    [SerializeField][Tooltip("立刻训练按钮")]
    private UIButton mBtnInmidiate;
    [SerializeField][Tooltip("立刻训练按钮标签")]
    private UILabel mLbInmidiate;
    [SerializeField][Tooltip("训练按钮")]
    private UIButton mBtnTrain;
    [SerializeField][Tooltip("训练按钮标签")]
    private UILabel mLbTrain;

    /*如果要加入新资源,以下4个数据需要调整:
     * ArenaTrainSoldierValue中EResourceID的类型
     * 策划配表文件中arena_soldier.xlsx,arena_fight_soldier表type添加新类型
     * ArenaTrainSoldierValue中num数组大小
     * 资源类型的排序,资源类型需要按照OpenType的枚举来排序*/
    private Dictionary<ArenaTrainSoldierValue.EResourceID, ArenaCostResValue> mDicCost;


    /// <summary>
    /// Set by Show before Start runs; Start and every cost calculation read it, so the popup must
    /// be created through Show.
    /// </summary>
    private ArenaTrainSoldierValue mSoldierData;
    /// <summary>
    /// Its soldier value is the slider's upper bound and the divisor that maps a count to a slider
    /// fraction.
    /// </summary>
    private XmlArena mArenaData;
    /// <summary>
    /// Seconds passed in by Show; DisplayTranView turns it into the countdown mCountTime.
    /// </summary>
    private int mTraingValue;
    /// <summary>
    /// Remaining countdown, ticked down once per second by CounterTrain; OnClickTran only allows
    /// training when it is zero.
    /// </summary>
    private TimeValue mCountTime;
    private CDGemCost mCalculator;
    private UserValue mUserData;
    private TrainingModel mModel;
    private GlobalModel mGlobalModel;
    private CityModel mCityModel;

    /// <summary>
    /// Number of units currently selected, always kept within 0 to mArenaData.soldier.
    /// </summary>
    private int mSliderNum;
    /// <summary>
    /// Last computed maximum affordable count, capped at mArenaData.soldier; it stays 0 until
    /// DisplayTranView finds resources sufficient.
    /// </summary>
    private int MAX_TRAIN_NUM = 0;
    /// <summary>
    /// Multiplier on every per-unit resource cost; it stays 1 unless the business entry with id
    /// 19000015 is present.
    /// </summary>
    private float TecBuffNum = 1f;

	/// <summary>
	/// Locked soldiers only get the lock message and no cost wiring, so mDicCost stays null for
	/// them and the slider handlers are never attached.
	/// </summary>
	protected override void Start()
	{
        mModel = ModelManager.GetModel<TrainingModel>();
        mModel.AddObserver("ArenaView", DisplayTranView);
        mModel.AddObserver("TrainSuccess", OnTrainSuccess);

        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);
        mGlobalModel.AddObserver("CloseFastPopup", OnCloseFast);
        mCityModel = ModelManager.GetModel<CityModel>();

        mCalculator = new CDGemCost(false);
        mUserData = GlobalModel.GetInstance().User;
        foreach (BusinessValue item in mModel.BusinessData)
        {
            if (item.business_id == 19000015)
            {
                // If GetPercent returned 0.2, costs would be multiplied by 0.8.
                TecBuffNum = 1 - item.GetPercent();
            }
        }

        UIButton btnClose = UnityHelper.GetButton(this.transform, "background/btnCloce");
        EventDelegate.Add(btnClose.onClick, OnClose);
        UIEventListener.Get(this.gameObject).onClick = (go) => { OnClose(); };

        UILabel lbTitle = UnityHelper.GetLabel(this.transform, "background/lbTitle");
        lbTitle.text = XmlModel.GetLanguage("arena_train_popup_title");

        UILabel lbInstant = UnityHelper.GetLabel(mBtnInmidiate, "lbName");
        lbInstant.text = XmlModel.GetLanguage("arena_train_imitate");

        UILabel lbTran = UnityHelper.GetLabel(mBtnTrain, "lbName");
        lbTran.text = XmlModel.GetLanguage("arena_train");

        UISprite spSoldierBg = UnityHelper.GetSprite(this.transform, "background/SoldierBackground");
        spSoldierBg.spriteName = mSoldierData.LevelBackground;

        UILabel lbName = UnityHelper.GetLabel(spSoldierBg, "lbName");
        lbName.text = mSoldierData.xml.name;

        UISprite spIcon = UnityHelper.GetSprite(spSoldierBg, "Soldier");
        spIcon.spriteName = mSoldierData.xml.photo;

        mLbSoldierNum.text = StringHelper.FormatNumber(mSoldierData.data.num);

        EventDelegate.Add(mBtnSub.onClick, () => { TrainningDeletePopup.Show(mSoldierData); });

        UILabel lbAtk = UnityHelper.GetLabel(this.transform, "background/SoldierData/lbAtk");
        lbAtk.text = mSoldierData.xml.s_atk.ToString();

        UILabel lbHp = UnityHelper.GetLabel(this.transform, "background/SoldierData/lbHp");
        lbHp.text = mSoldierData.xml.s_hp.ToString();

        UILabel lbWeight = UnityHelper.GetLabel(this.transform, "background/SoldierData/lbWeight");
        lbWeight.text = mSoldierData.xml.s_weight.ToString();

        UnityHelper.GetLabel(lbAtk, "lbTitle").text = XmlModel.GetLanguage("arena_atk");
        UnityHelper.GetLabel(lbHp, "lbTitle").text = XmlModel.GetLanguage("arena_hp");
        UnityHelper.GetLabel(lbWeight, "lbTitle").text = XmlModel.GetLanguage("arena_weight");

        UILabel lbSpecial = UnityHelper.GetLabel(this.transform, "background/TranView/DescInfo/lbSpecial");
        lbSpecial.text = String.Format(XmlModel.GetLanguage("arena_special"), mSoldierData.xml.info);

        GameObject goTrain = UnityHelper.GetObject(this.transform, "background/TranView/Train");
        goTrain.SetActive(!mSoldierData.data.isLock);

        UILabel lbLockSoldierView = UnityHelper.GetLabel(this.transform, "background/TranView/lbLockSoldierView");
        UILabel lbLockUserView = UnityHelper.GetLabel(this.transform, "background/TranView/lbLockUserView");
        if (mSoldierData.data.isLock)
        {
            // The Meeting building's open_point decides the message: a player at or above it is
            // told to unlock by technology and gets a jump button, and anyone below it sees the
            // level requirement.
            int requireLevel = mCityModel.GetXmlByName("Meeting").open_point;
            bool isRequireLevel = (mUserData.level >= requireLevel);
            lbLockSoldierView.gameObject.SetActive(isRequireLevel);
            lbLockUserView.gameObject.SetActive(!isRequireLevel);
            if (isRequireLevel)
            {
                lbLockSoldierView.text = XmlModel.GetLanguage("arena_train_lock_technology");
                UILabel lbJump = UnityHelper.GetLabel(lbLockSoldierView, "lbJump");
                lbJump.text = XmlModel.GetLanguage("task_go");
                UIButton btnJump = UnityHelper.GetButton(lbJump, "btnJump");
                EventDelegate.Add(btnJump.onClick, () =>
                {
                    AudioManager.PlayButtonSound();
                    Window.Show("Meeting", 2, null);
                    OnClose();
                });
            }
            else
            {
                lbLockUserView.text = this.FormatString("arena_lock_train", requireLevel);
            }
        }
        else
        {
            // There must be one entry per EResourceID value, because the loop below and
            // SetResourceInfo index mDicCost by every enum value.
            mDicCost = new Dictionary<ArenaTrainSoldierValue.EResourceID, ArenaCostResValue>();
            UILabel lbFoodstuff = UnityHelper.GetLabel(goTrain, "lbFoodstuff");
            mDicCost.Add(ArenaTrainSoldierValue.EResourceID.FOODSTUFF_ID, new ArenaCostResValue(lbFoodstuff));
            UILabel lbWood = UnityHelper.GetLabel(goTrain, "lbWood");
            mDicCost.Add(ArenaTrainSoldierValue.EResourceID.WOOD_ID, new ArenaCostResValue(lbWood));
            UILabel lbIron = UnityHelper.GetLabel(goTrain, "lbIron");
            mDicCost.Add(ArenaTrainSoldierValue.EResourceID.IRON_ID, new ArenaCostResValue(lbIron));
            UILabel lbMithril = UnityHelper.GetLabel(goTrain, "lbMithril");
            mDicCost.Add(ArenaTrainSoldierValue.EResourceID.MITHRIL_ID, new ArenaCostResValue(lbMithril));

            foreach (ArenaTrainSoldierValue.EResourceID type in Enum.GetValues(typeof(ArenaTrainSoldierValue.EResourceID)))
            {
                mDicCost[type].button = UnityHelper.GetButton(mDicCost[type].label, "btnAdd");
                // The resource enum value minus INDEX_OFFSET gives the OpenType passed to the
                // resource popup, so the two enums must keep that alignment.
                OpenType openType = (OpenType)((int)type - INDEX_OFFSET);
                // Per-iteration copy, so each closure looks up its own resource's needRes when
                // clicked rather than a shared loop variable.
                ArenaTrainSoldierValue.EResourceID resType = type;
                EventDelegate.Add(mDicCost[type].button.onClick, () => { BigMapResourceUsePopup.Show(openType, OnUpdateResource, 33, mDicCost[resType].needRes); });
                GameObject goIcon = UnityHelper.GetObject(mDicCost[type].label, "Icon");
                UIEventListener.Get(goIcon).onClick = (p) => { BigMapResourceUsePopup.Show(openType, OnUpdateResource, 33, mDicCost[resType].needRes); };
            }

            EventDelegate.Add(mBtnAddSlider.onClick, () => { OnChangeSlider(DEFAULT_CHANGE); });
            EventDelegate.Add(mBtnSubSlider.onClick, () => { OnChangeSlider(-DEFAULT_CHANGE); });
            EventDelegate.Add(mBtnInmidiate.onClick, () => { OnClickTran(1); });
            EventDelegate.Add(mBtnTrain.onClick, () => { OnClickTran(); });
            EventDelegate.Add(mTrainSlider.onChange, OnSliderChange);
            // Runs the first affordability pass, which sets MAX_TRAIN_NUM and the initial slider
            // position.
            DisplayTranView();
        }

        UIButton btnTips = UnityHelper.GetButton(goTrain, "btnTips");
        EventDelegate.Add(btnTips.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("arena_train_info_data"), 
                XmlModel.GetLanguage("arena_train_info"), null, true);
        });

        base.Start();
	}

    /// <summary>
    /// With an argument (an ArenaView notification), it only refreshes the owned count for this
    /// soldier. Without one, it recomputes affordability, positions the slider and restarts the
    /// countdown.
    /// </summary>
    private void DisplayTranView(object obj = null)
    {
        if (obj != null)
        {
            ArenaOpenSoldierValue info = obj as ArenaOpenSoldierValue;
            if (info != null && info.soldierList != null)
            {
                foreach (ArenaSoldierValue item in info.soldierList)
                {
                    if (mSoldierData.data.id == item.id)
                    {
                        mLbSoldierNum.text = StringHelper.FormatNumber(item.num);
                        break;
                    }
                }
            }
        }
        else
        {
            KeyValuePair<bool, int> result = SetResourceInfo();
            bool isLack = result.Key;
            int maxNum = result.Value;
            if (isLack)
            {
                mTrainSlider.value = 0;
                mLbSlider.text = 0.ToString();
                mLbSoldierCost.text = string.Format(XmlModel.GetLanguage("arena_cost"), 0);
                mLbInmidiate.text = 0.ToString();
                mLbTrain.text = TimeValue.FormatPrint(0, true);
            }
            else
            {
                // If the player had the slider at the previous maximum, the labels are refreshed
                // at the current count; otherwise the slider jumps to the new maximum. Setting the
                // value fires OnSliderChange through the onChange hook.
                if(MAX_TRAIN_NUM != 0 && MAX_TRAIN_NUM == mSliderNum)
                {
                    // Example: 11 affordable with an arena cap of 50 gives 11, so the slider goes
                    // to 0.22.
                    MAX_TRAIN_NUM = maxNum <= mArenaData.soldier ? maxNum : mArenaData.soldier;
                    OnSliderChange();
                }
                else
                {
                    MAX_TRAIN_NUM = maxNum <= mArenaData.soldier ? maxNum : mArenaData.soldier;
                    mTrainSlider.value = (float)MAX_TRAIN_NUM / mArenaData.soldier;
                }
            }
            mCountTime = TimeValue.CalculateTime(mTraingValue);
            // Removing first keeps repeated refreshes from scheduling several one-second ticks at
            // once.
            UpdateManager.GetInstance().RemoveDelayCall(CounterTrain);
            if (!mCountTime.IsEqualZero())
            {
                UpdateManager.GetInstance().DelayCall(CounterTrain, 1f);
            }
        }
    }

    /// <summary>
    /// Returns whether any resource falls short for even one unit, and otherwise the largest count
    /// every resource can pay for. All four action buttons are disabled when something is short.
    /// </summary>
    private KeyValuePair<bool,int> SetResourceInfo()
    {
        bool isLack = false;
        int maxNum = int.MaxValue;
        foreach (ArenaTrainSoldierValue.EResourceID type in Enum.GetValues(typeof(ArenaTrainSoldierValue.EResourceID)))
        {
            //资源总量
            int userResourceNum = mUserData.GetResource(type);
            // Truncate then add 1, the same rounding SetResourceDisplay uses. For example, cost 10
            // with multiplier 0.8 gives 8 + 1 = 9, and 100 owned allows 100 / 9 = 11 units.
            int costResourceNum = (int)(mSoldierData.GetCost(type) * TecBuffNum);
            if (costResourceNum != 0)
            {
                costResourceNum += 1;
            }
            bool isEnough = SetResourceDisplay(type);
            if (isEnough)
            {
                // A zero-cost resource never limits the count, so maxNum stays int.MaxValue only
                // if every cost is zero.
                int num = costResourceNum == 0 ? int.MaxValue : (userResourceNum / costResourceNum);
                if (num < maxNum)
                {
                    maxNum = num;
                }
            }
            else
            {
                isLack = true;
            }
        }
        mBtnAddSlider.isEnabled = mBtnSubSlider.isEnabled = mBtnTrain.isEnabled = mBtnInmidiate.isEnabled = !isLack;
        return new KeyValuePair<bool, int>(isLack,maxNum);
    }

    private void CounterTrain()
    {
        // Once the countdown reaches zero, the arena view is reopened so the data can refresh.
        mCountTime--;
        if (!mCountTime.IsEqualZero())
        {
            UpdateManager.GetInstance().DelayCall(CounterTrain, 1f);
        }
        else
        {
            mModel.OpenArenaView(EArenaType.City);
        }
    }

    /// <summary>
    /// With isReset true it tests affordability of a single unit; with false it tests the whole
    /// current slider count. In both cases it stores that figure in needRes for the resource popup,
    /// shows the add button only when short, and colors the label red when short.
    /// </summary>
    private bool SetResourceDisplay(ArenaTrainSoldierValue.EResourceID type, bool isReset = true)
    {
        int userResourceNum = mUserData.GetResource(type);
        int costResourceNum = mSoldierData.GetCost(type);
        // Example: 5 units at cost 10 with multiplier 0.8 gives (int)40 + 1 = 41. A zero result
        // stays 0, so free resources never ask for 1.
        int curNeedNum = (int)(mSliderNum * costResourceNum * TecBuffNum);
        if (curNeedNum != 0)
        {
            curNeedNum += 1;
        }
        int oneNeedNum = (int)(costResourceNum * TecBuffNum);
        if (oneNeedNum != 0)
        {
            oneNeedNum += 1;
        }
        bool result = userResourceNum >= (isReset ? oneNeedNum : curNeedNum);

        mDicCost[type].button.gameObject.SetActive(!result);
        mDicCost[type].needRes = isReset ? oneNeedNum : curNeedNum;
        mDicCost[type].label.text = FormatString("arena_format", userResourceNum, mDicCost[type].needRes);
        mDicCost[type].label.color = (result ? ColorConfig.White : ColorConfig.Red);

        return result;
    }

    /// <summary>
    /// Int32.MinValue marks an omitted second number, choosing the one-placeholder format.
    /// </summary>
    private string FormatString(string xmlString, int num1, int num2 = Int32.MinValue)
    {
        if (num2 == Int32.MinValue)
        {
            return String.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1));
        }
        return String.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1), StringHelper.FormatNumber(num2));
    }

    /// <summary>
    /// Clamps the step to 0..mArenaData.soldier. For example, +1 at 50 of 50 stays 50. mSliderNum
    /// is set before the slider moves, so the onChange pass keeps this exact integer.
    /// </summary>
    private void OnChangeSlider(int num)
    {
        AudioManager.PlayButtonSound();
        int newNum = mSliderNum + num;
        if (0 > newNum)
        {
            newNum = 0;
        }
        if (mArenaData.soldier < newNum)
        {
            newNum = mArenaData.soldier;
        }

        mSliderNum = newNum;
        mTrainSlider.value = (float)newNum / mArenaData.soldier;
    }

    private void OnSliderChange()
    {
        // The raw count is replaced only when it differs from mSliderNum by at least 1 or is zero.
        // This stops float rounding (7/50 × 50 is about 7.0000001) from overwriting button-set
        // counts; otherwise the count is truncated.
        float num = mTrainSlider.value * mArenaData.soldier;
        if (Math.Abs(num - mSliderNum) >= 1f || num == 0)
        {
            mSliderNum = (int)num;
        }

        mLbSoldierCost.text = FormatString("arena_cost", (int)(mSliderNum * mSoldierData.xml.military));
        foreach (ArenaTrainSoldierValue.EResourceID type in Enum.GetValues(typeof(ArenaTrainSoldierValue.EResourceID)))
        {
            // The isReset false pass colors each resource against the full selected count rather
            // than one unit.
            SetResourceDisplay(type, false);
        }
        mLbSlider.text = FormatString("arena_format", mSliderNum, mArenaData.soldier);

        // Time is cd × count / TrainSoldierBuff + 1, or 0 for no units. For example, cd 10, 5
        // units and buff 2 give 26.
        int costTime = (mSliderNum != 0) ? (int)(mSoldierData.xml.teainning_cd * mSliderNum / mCityModel.mapStrength.TrainSoldierBuff) + 1 : 0;
        mLbTrain.text = TimeValue.FormatPrint(costTime, true);
        // The gem cost is written to the label and read back by OnClickTran through int.Parse.
        mLbInmidiate.text = mCalculator.CalculateCostAll(costTime).ToString();
    }

    /// <summary>
    /// A non-zero fast pays gems to finish at once, after a gold check and a GoldAlert
    /// confirmation. Both paths send mSliderNum to the model. While a countdown runs, the player is
    /// offered the speed-up popup for the remaining seconds instead.
    /// </summary>
    private void OnClickTran(int fast = 0)
    {
        AudioManager.PlayButtonSound();
        if (mCountTime.IsEqualZero())
        {
            if (fast != 0)
            {
                int needGem = int.Parse(mLbInmidiate.text);
                if (mUserData.gold < needGem)
                {
                    Alert.Show(XmlModel.GetLanguage("trea_buy_gold"), XmlModel.GetLanguage("com_tips"), 2,
                          null, (detail) => { if (detail == 1) { OnClose(); ModuleManager.Show("Pay"); } });
                }
                else
                {
                    GoldAlert.Show(SettingConfig.isGoldTrainSoldier,
                        string.Format(XmlModel.GetLanguage("arena_train_gem_confirm"), needGem),
                        XmlModel.GetLanguage("com_tips"),
                        2,
                        null,
                        (detail) => 
                        {
                            if (detail == 1)
                            {
                                mModel.TrainSoldier(mSoldierData.id.ToString(), mSliderNum, EArenaType.City, fast);
                            }
                        });
                }
            }
            else
            {
                mModel.TrainSoldier(mSoldierData.id.ToString(), mSliderNum, EArenaType.City, fast);
            }
        }
        else
        {
            Alert.Show(XmlModel.GetLanguage("arena_fast_text"), XmlModel.GetLanguage("com_tips"), 2, null,
                (select) => {
                    if (select == 1)
                    {
                        FastPopup.Show(mCountTime.AllSecond, mSoldierData.xml.name, int.MinValue, int.MinValue, true, EFastType.Traning);
                    }
                }, XmlModel.GetLanguage("arena_fast_confirm"), XmlModel.GetLanguage("arena_fast_return"));
        }
    }

    /// <summary>
    /// Passes the item choice made in the speed-up popup to the model for this arena type.
    /// </summary>
    private void OnFastClearCD(object obj)
    {
        SFastClearCD data = (SFastClearCD)obj;
        mModel.FastSoldierProcess(EArenaType.City, data.itemID, data.number, data.buyFlag);
    }

    private void OnCloseFast(object obj)
    {
        OnClose();
    }

    /// <summary>
    /// Only reacts when the resource popup closes: it recomputes the button state and redraws costs
    /// for the current count.
    /// </summary>
    private void OnUpdateResource(string type, object data)
    {
        if ("OnCloseBigMapResourceUse" == type)
        {
            SetResourceInfo();
            OnSliderChange();
        }
    }

    private void OnTrainSuccess(object obj)
    {
        OnClose();
    }

    /// <summary>
    /// Unsubscribing and stopping CounterTrain here matter because the model notifications and the
    /// delayed tick would otherwise still call into a closed popup. The close sound is skipped if
    /// another effect is already playing.
    /// </summary>
    protected override void OnClose()
    {
        if (mModel != null)
        {
            mModel.RemoveObserver("ArenaView", DisplayTranView);
            mModel.RemoveObserver("TrainSuccess", OnTrainSuccess);
        }
        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
            mGlobalModel.RemoveObserver("CloseFastPopup", OnCloseFast);
        }
        UpdateManager.GetInstance().RemoveDelayCall(CounterTrain);
        base.OnClose();
        if (!AudioManager.GetInstance().isPlayingEffect)
        {
            AudioManager.PlayCloseSound();
        }
    }

    /// <summary>
    /// Fields are assigned after Instantiate but before Unity calls Start on a later frame, which
    /// is why Start can read them. If the template fails to load, nothing is shown.
    /// </summary>
    public static void Show(ArenaTrainSoldierValue soldierData, XmlArena arenaData, int trainValue)
    {
        GameObject goTemplate = AssetManager.LoadAtModule("TrainingSoldierPopup", "Training");
        if (null == goTemplate)
        {
            return;
        }
        GameObject goSoldierPopup = UnityEngine.Object.Instantiate(goTemplate) as GameObject;
        PopupManager.AddPopup(goSoldierPopup, true, true);
        TrainingSoldierPopup soldierPopup = goSoldierPopup.GetComponent<TrainingSoldierPopup>();
        soldierPopup.mSoldierData = soldierData;
        soldierPopup.mArenaData = arenaData;
        soldierPopup.mTraingValue = trainValue;

        soldierPopup.InvalidNow();
    }
}
