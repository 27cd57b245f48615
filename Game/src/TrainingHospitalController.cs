/*
 * Drives the hospital screen, where wounded soldiers are listed, treated for a resource cost or
 * finished at once for gems. Start builds a lookup of XmlSTrain entries keyed by s_id, wires the
 * buttons, subscribes to TrainingModel and GlobalModel events and asks the model to open the
 * hospital view. Each "HospitalView" notification runs DisplayView, which refreshes the countdown,
 * the top labels and the soldier list in that order. While a treatment runs, CounterTreat
 * re-schedules itself every second through UpdateManager. Treat clicks check the costs cached by
 * SetALLTreatData, then send the "id:num|id:num" string built in SetSoldierPanel to
 * TrainingModel.TrainSoldier.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;


public class TrainingHospitalController : MonoBehaviour
{
    [Header("顶部数据标签")]
    [Tooltip("医院士兵")]
    [SerializeField]
    private UILabel mLbHospitalArmy;
    [Tooltip("宝石标签")]
    [SerializeField]
    private UILabel mLbGem;
    [Tooltip("金币标签")]
    [SerializeField]
    private UILabel mLbCoin;
    [Header("治疗部队数据")]
    [Tooltip("治疗部队列表")]
    [SerializeField]
    private UIListContent mSoldierList;
    [Tooltip("无治疗队列标签")]
    [SerializeField]
    private UILabel mLbNoTreat;

    [Header("治疗队列数据")]
    [Tooltip("治疗队列")]
    [SerializeField]
    private UIProgressBar mTreatSlider;
    [Tooltip("治疗队列标签")]
    [SerializeField]
    private UILabel mLbTreatNum;
    [Tooltip("治疗队列提示语标签")]
    [SerializeField]
    private UILabel mLbTreatTip;
    [Tooltip("治疗队列详细信息按钮")]
    [SerializeField]
    private UIButton mBtnTreatList;
    [Tooltip("治疗队列提示语图标")]
    [SerializeField]
    private UISprite mSptTreatTip;
    [Tooltip("治疗Panel")]
    [SerializeField]
    private GameObject mTreated;
    [Header("非治疗队列数据")]
    [Tooltip("非治疗队列时显示")]
    [SerializeField]
    private GameObject mNoTreat;
    [Tooltip("治疗倒计时标签")]
    [SerializeField]
    private UILabel mLbTreatTime;
    [Tooltip("治疗按钮")]
    [SerializeField]
    private UIButton mBtnTreat;
    [Tooltip("治疗全部士兵消耗金币标签")]
    [SerializeField]
    private UILabel mLbTreatCoin;
    [Tooltip("立刻治疗按钮")]
    [SerializeField]
    private UIButton mBtnImmidiate;
    [Tooltip("立刻治疗全部士兵消耗宝石标签")]
    [SerializeField]
    private UILabel mLbTreatGem;
    [Tooltip("全部需要治疗士兵总量")]
    [SerializeField]
    private UILabel mLbAllTreat;
    [Tooltip("文字节点")]
    [SerializeField]
    private Transform mTreatText;

    /// <summary>
    /// Arena config row for the building's current level; its Wounder value is the hospital
    /// capacity shown in SetTopPanel.
    /// </summary>
    private XmlArena mXmlData;
    /// <summary>
    /// Current treatment from the server; SetMaxCountTime overwrites its countTime with the full
    /// duration, which then serves as the progress bar denominator.
    /// </summary>
    private ArenaTrainValue mTreatData;
    /// <summary>
    /// Remaining treatment time, taken from the server value and decremented once per second by
    /// CounterTreat.
    /// </summary>
    private TimeValue mCountTime;
    /// <summary>
    /// Built with false and true respectively; SetALLTreatData adds the gem price of the treatment
    /// time to the gem price of the coin cost to get mGemCost.
    /// </summary>
    private CDGemCost mGemCalculater;
    private CDGemCost mCoinCalculater;
    /// <summary>
    /// Costs cached by SetALLTreatData and compared with the user's gold and resources in
    /// OnClickTreat.
    /// </summary>
    private int mGemCost;
    private int mCoinCost;
    /// <summary>
    /// Set in SetTopPanel from the first config entry; GetCostResourceSum uses it to pick which
    /// user resource to read.
    /// </summary>
    private OpenType mResourceType;
    /// <summary>
    /// Request string of "id:num" pairs joined by '|', e.g. ids 101 (5 soldiers) and 203 (2) give
    /// "101:5|203:2"; rebuilt on every SetSoldierPanel call.
    /// </summary>
    private StringBuilder mAllTreatID_Num;
    private int mAllTreatTotalNum;
    private UserValue mUserData;
    /// <summary>
    /// Name/count pairs for a treatment that covers several soldier types, shown by
    /// TreatSoldierListPopup.
    /// </summary>
    private ListCollection mTreatListData;
    private TrainingModel mModel;
    private GlobalModel mGlobalModel;
    /// <summary>
    /// One entry per configured soldier; SetSoldierPanel writes the server data into these same
    /// objects, and the list items display them.
    /// </summary>
    private Dictionary<int, ArenaTrainSoldierValue> mDicItemData;
    /// <summary>
    /// Set when this view opens FastPopup and cleared by the "TreatPopup" item event; it gates
    /// OnFastClearCD so that only a popup opened here sends a speed-up request.
    /// </summary>
    private bool isOpenFastPopup;

    private void Start()
    {
        mUserData = GlobalModel.GetInstance().User;
        mModel = ModelManager.GetModel<TrainingModel>();
        mModel.AddObserver("HospitalView", DisplayView);
        mModel.AddObserver("TreatSuccess", ShowTreatSuccess);

        mGlobalModel = GlobalModel.GetInstance();
        mGlobalModel.AddObserver("FastClearCD", OnFastClearCD);

        CityModel mCityModel = ModelManager.GetModel<CityModel>();
        mGemCalculater = new CDGemCost(false);
        mCoinCalculater = new CDGemCost(true);
        // Loads the arena config keyed by the clv of the building data returned for that id.
        mXmlData = XmlModel.Get<XmlArena>(
            mCityModel.GetBuildDataById(
                    22000005).clv);

        mDicItemData = new Dictionary<int, ArenaTrainSoldierValue>();
        List<XmlSTrain> arenaSoldierList = XmlModel.GetAll<XmlSTrain>();      
        // Dictionary.Add throws on a duplicate s_id, so every config entry needs a distinct id.
        foreach (var soldierXml in arenaSoldierList)
        {
            ArenaTrainSoldierValue soldierData = new ArenaTrainSoldierValue();
            soldierData.id = soldierXml.s_id;
            soldierData.xml = soldierXml;
            mDicItemData.Add(soldierData.id, soldierData);
        }

        UISprite LabelConsumeSprite = UnityHelper.GetSprite(mLbCoin, "Icon");

        if (0 <= arenaSoldierList.Count)
        {
            // The first config entry's cost-type sprite becomes the resource icon on the coin
            // label and, below, on the treat button.
            LabelConsumeSprite.spriteName = arenaSoldierList[0].TreatCostTypeString;
            LabelConsumeSprite.gameObject.SetActive(true);
        }

        mAllTreatID_Num = new StringBuilder();
        mSoldierList.DataProvider = new ListCollection();
        mSoldierList.childrenCount = arenaSoldierList.Count;
        mSoldierList.ItemRenderer = AssetManager.LoadAtModule("Item/TreatSoldierItemRenderer", "Training");
        // Routes item events to the OnClickTreat(string, object) overload.
        mSoldierList.eventHandler = OnClickTreat;
        mTreatListData = new ListCollection();

        UIButton btnFast = UnityHelper.GetButton(mTreated, "btnFast");
        EventDelegate.Add(btnFast.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            isOpenFastPopup = true;
            // Passes the remaining seconds, so the popup's speed-up price matches the running
            // countdown.
            FastPopup.Show(mCountTime.AllSecond,
                mLbTreatTip.text, int.MinValue, int.MinValue,true, EFastType.Normal);
        });

        UILabel btnLabel = UnityHelper.GetLabel(btnFast, "Label");
        btnLabel.text = XmlModel.GetLanguage("arena_fast_confirm");

        UILabel btnImindateLabel = UnityHelper.GetLabel(mBtnImmidiate, "Label");
        btnImindateLabel.text = XmlModel.GetLanguage("arena_treat_all_immidiate");

        UISprite sptCoin = UnityHelper.GetSprite(mBtnTreat, "Icon");
        sptCoin.spriteName = LabelConsumeSprite.spriteName;
        sptCoin.gameObject.SetActive(true);

        // fast = 0 pays the resource cost; the immediate button below passes 1 to pay gems
        // instead.
        EventDelegate.Add(mBtnTreat.onClick, () =>
        {
            OnClickTreat();
        });

        EventDelegate.Add(mBtnImmidiate.onClick, () =>
        {
            OnClickTreat(1);
        });

        UIButton btnInfo = UnityHelper.GetButton(transform, "btnTips");

        EventDelegate.Add(btnInfo.onClick, () =>
        {
            AudioManager.PlayButtonSound();
            LabelScrollPopup.Show(XmlModel.GetLanguage("arena_treat_info_data"),
                XmlModel.GetLanguage("arena_treat_info"));
        });


        EventDelegate.Add(mBtnTreatList.onClick, () =>
        {
            TreatSoldierListPopup.Show(mTreatListData);
        });
        // The server response comes back through the model's observers; nothing on this screen is
        // filled until it arrives.
        mModel.OpenArenaView(EArenaType.Hospital);
    }

    private void DisplayView(object obj)
    {
        // SetCounter runs first so the cost labels it zeroes can be overwritten by SetSoldierPanel
        // when wounded soldiers exist.
        ArenaOpenSoldierValue arenaData = obj as ArenaOpenSoldierValue;
        SetCounter(arenaData);
        SetTopPanel(arenaData);
        SetSoldierPanel(arenaData.soldierList);
    }

    private void SetTopPanel(ArenaOpenSoldierValue data)
    {
        // The first color markup is used only while the ward is under capacity, e.g. 80 of 100
        // wounded; at 100 or more the second one applies.
        string color = data.hospitalArmy < mXmlData.Wounder ? "[00ff00]" : "[ff0000]";
        mLbHospitalArmy.text = FormatString("arena_hospital_total", data.hospitalArmy, mXmlData.Wounder, color);
        mLbGem.text = StringHelper.FormatNumber(mUserData.gold);

        // The break keeps only the first enumerated entry's TreatCostType.
        foreach (var item in mDicItemData)
        {
            mResourceType = item.Value.xml.TreatCostType;
            break;
        }

        mLbCoin.text = StringHelper.FormatNumber(GetCostResourceSum());
    }

    private int GetCostResourceSum()
    {
        // Any type not listed falls to the default and reads silver.
        switch (mResourceType)
        {
            case OpenType.Grain:
                return mUserData.grain;
            case OpenType.Wood:
                return mUserData.wood;
            case OpenType.Iron:
                return mUserData.iron;
            case OpenType.Mithral:
                return mUserData.mithral;
            default:
                return mUserData.silver;
        }
    }

    private void SetCounter(ArenaOpenSoldierValue data)
    {
        mTreatData = data.trainValue;
        // mCountTime is taken before SetMaxCountTime replaces countTime, so it holds the server's
        // remaining time while countTime becomes the full duration.
        mCountTime = TimeValue.CalculateTime((int)mTreatData.countTime);
        SetMaxCountTime();
        // Keeps an open FastPopup in step with the new remaining time.
        mGlobalModel.NotifyAnObserver("UpdateFastPopup", mCountTime.AllSecond);
        // Cancels any pending tick before a new one may be scheduled below, so only one countdown
        // chain runs after a refresh.
        UpdateManager.GetInstance().RemoveDelayCall(CounterTreat);

        bool isTreating = !mCountTime.IsEqualZero();
        mTreated.SetActive(isTreating);
        mNoTreat.SetActive(!isTreating);
        mBtnTreatList.gameObject.SetActive(false);

        if (isTreating)
        {
            // The id string holds "id:num" pairs separated by '|'; a single pair means one soldier
            // type, shown with its portrait and name.
            string[] treatList = mTreatData.id.Split('|');
            bool isTreatSingle = 1 == treatList.Length;


            if (isTreatSingle)
            {
                XmlSTrain xml = mDicItemData[int.Parse(treatList[0].Split(':')[0])].xml;
                mSptTreatTip.spriteName = xml.photo;
                mLbTreatTip.text = string.Format(XmlModel.GetLanguage("arena_train_pro"), xml.name, mTreatData.num);
            }
            else
            {
                mLbTreatTip.text = XmlModel.GetLanguage("arena_all_ill_soldier");
                mTreatListData.Clear();

                foreach (string treatString in treatList)
                {
                    mTreatListData.Add(new KeyValuePair<string, int>(mDicItemData[int.Parse(treatString.Split(':')[0])].xml.name, int.Parse(treatString.Split(':')[1])));
                }

                mBtnTreatList.gameObject.SetActive(true);
            }

            mBtnTreatList.gameObject.SetActive(!isTreatSingle);
            mSptTreatTip.gameObject.SetActive(isTreatSingle);
            // E.g. full duration 11 s and 5 s left give 1 - 5/11 ≈ 0.55 filled.
            mTreatSlider.value = 1 - (float)mCountTime.AllSecond / mTreatData.countTime;
            mLbTreatNum.text = mCountTime.ToString();
            // The label stays empty when the server sent a wounded list; otherwise it says every
            // wounded soldier is already in treatment.
            mLbNoTreat.text = null != data.soldierList ? string.Empty : XmlModel.GetLanguage("arena_all_treating");
            UpdateManager.GetInstance().DelayCall(CounterTreat, 1f); // 用倒计时来刷新UI
        }
        else
        {
            // True when the server sent a wounded list; both treat buttons are enabled only then.
            // The zeroed labels below are overwritten by SetALLTreatData in that case.
            bool isCurrentTreatNull = null != data.soldierList;
            mLbNoTreat.text = isCurrentTreatNull ? string.Empty : XmlModel.GetLanguage("arena_no_treat");
            mBtnTreat.isEnabled = mBtnImmidiate.isEnabled = isCurrentTreatNull;
            mLbTreatTime.text = TimeValue.CalculateTime(0).ToString();
            mLbTreatCoin.text = 0.ToString();
            mLbTreatGem.text = 0.ToString();
            mLbAllTreat.text = string.Format(XmlModel.GetLanguage("arena_treat_all"), 0 , "\n");
        }
    }

    private void CounterTreat()
    {
        // Uses TimeValue's decrement operator to remove one second.
        mCountTime--;
        mLbTreatNum.text = mCountTime.ToString();

        if (!mCountTime.IsEqualZero())
        {
            // Tweens the bar to the new fill over one second, matching the one-second tick
            // interval.
            UITweenBar.Begin(mTreatSlider, 1f - (float)mCountTime.AllSecond / mTreatData.countTime, 1, 0, null);
            UpdateManager.GetInstance().DelayCall(CounterTreat, 1f);
        }  
        else
        {
            AudioManager.PlaySound("get_army");
            // At zero the view is requested again, so the server's post-treatment state replaces
            // the local countdown.
            mModel.OpenArenaView(EArenaType.Hospital);
        }
    }

    /// <summary>
    /// Sums time × count and PerTreatCoin × count over all wounded soldiers. E.g. 3 soldiers at 2.5
    /// s and 10 coin give treatTime 7.5, coin 30, a shown time of 8 s, and gems = time price for 8
    /// s + coin price for 30.
    /// </summary>
    private void SetALLTreatData(ArenaSoldierValue[] datas)
    {
        float treatTime = 0f;
        int num = 0;

        mCoinCost = mGemCost = 0;
        foreach (ArenaSoldierValue value in datas)
        {
            XmlSTrain soldier = mDicItemData[value.id].xml;
            treatTime += soldier.time * value.num;
            mCoinCost += soldier.PerTreatCoin * value.num;
            num += value.num;
        }

        // Truncates and adds one second, the same formula SetMaxCountTime uses for the countdown
        // total.
        mLbTreatTime.text = TimeValue.CalculateTime((int)treatTime + 1).ToString();
        mLbTreatCoin.text = StringHelper.FormatNumber(mCoinCost);
        // With no treatment time the time calculator gets 0 instead of the added second.
        mGemCost = mGemCalculater.CalculateCostAll(0f != treatTime ? (int)treatTime + 1 : 0)
                 + mCoinCalculater.CalculateCostAll(mCoinCost);
        mLbTreatGem.text = StringHelper.FormatNumber(mGemCost);
        mLbAllTreat.text = string.Format(XmlModel.GetLanguage("arena_treat_all"), num.ToString("N0"), "\n");
    }

    /// <summary>
    /// int.MinValue marks num2 as absent and selects the one-argument format; otherwise the format
    /// gets num1 with thousands separators, num2 formatted, and the color markup.
    /// </summary>
    private string FormatString(string xmlString, int num1, int num2 = int.MinValue, string color = "")
    {
        if (num2 == int.MinValue)
        {
            return string.Format(XmlModel.GetLanguage(xmlString), StringHelper.FormatNumber(num1));
        }
        return string.Format(XmlModel.GetLanguage(xmlString), num1.ToString("N0"), StringHelper.FormatNumber(num2), color);
    }

    private void SetSoldierPanel(ArenaSoldierValue[] datas)
    {
        // With no data the list is hidden and the cost labels keep the zeros written by
        // SetCounter.
        bool isNodata = null == datas;
        mSoldierList.gameObject.SetActive(!isNodata);

        if (isNodata)
        {
            return;
        }

        List<int> outputData = new List<int>();
        // Clears the previous request string so pairs from the last display don't carry over.
        mAllTreatID_Num.Remove(0, mAllTreatID_Num.Length);
        mAllTreatTotalNum = 0;

        foreach (ArenaSoldierValue value in datas)
        {
            outputData.Add(value.id);

            if (mDicItemData.ContainsKey(value.id))
            {
                mDicItemData[value.id].data = value;
            }
            else
            {
                // Ids missing from the config are only logged here.
                Debug.LogError("前端没有后端士兵ID : " + value.id);
            }

            // A separator goes in only between pairs, never before the first one.
            if (0 != mAllTreatID_Num.Length)
            {
                mAllTreatID_Num.Append('|');
            }

            mAllTreatID_Num.Append(value.id);
            mAllTreatID_Num.Append(':');
            mAllTreatID_Num.Append(value.num);
            mAllTreatTotalNum += value.num;
        }

        outputData.Sort(SortSoldierID);
        mSoldierList.DataProvider.Clear();
        mSoldierList.childrenCount = datas.Length;

        foreach (int id in outputData)
        {
            mSoldierList.DataProvider.Add(mDicItemData[id]);
        }

        SetALLTreatData(datas);
    }

    /// <summary>
    /// Recomputes the full treatment duration from the id string, so the progress bar's denominator
    /// matches the sum of time × count; a countTime of 0 means no treatment and is left as is.
    /// </summary>
    private void SetMaxCountTime()
    {
        if (mTreatData.countTime == 0)
        {
            return;
        }

        float allTime = 0f;
        string [] time = mTreatData.id.Split('|');
        foreach (string entry in time)
        {
            string[] parts = entry.Split(':');
            allTime += mDicItemData[int.Parse(parts[0])].xml.time * int.Parse(parts[1]);
        }

        mTreatData.countTime = (int)allTime + 1;
    }

    /// <summary>
    /// Orders by the last decimal digit, higher first, then by id ascending: 203 comes before 101
    /// (3 &gt; 1), and 101 before 111 (same digit, 101 &lt; 111).
    /// </summary>
    private int SortSoldierID(int x, int y)
    {
        int xx = x % 10;
        int yy = y % 10;

        if (xx > yy)
        {
            return -1;
        }
        else if (xx < yy % 10)
        {
            return 1;
        }

        return x < y ? -1 : 1;
    }

    private void ShowTreatSuccess(object obj)
    {
        AudioManager.PlaySound("get_army");
        // obj is the model's fast flag: true for an instant gem treatment, which has finished,
        // false for one that has only started.
        string str = (bool)obj ? "arena_treat_success" : "arena_treat_start";
        TextAlert.Show(XmlModel.GetLanguage(str), ColorConfig.Green, 45);
    }

    private void OnClickTreat(string type, object data)
    {
        switch (type)
        {
            case "TreatPopup":
                isOpenFastPopup = false;
                ArenaTrainValue TreatValue = new ArenaTrainValue();
                // Sends a copy with countTime set to the remaining seconds rather than the full
                // duration held in mTreatData.
                TreatValue.countTime = TimeValue.TimeToSecond(mCountTime);
                TreatValue.id = mTreatData.id;
                TreatValue.num = mTreatData.num;
                TreatValue.btype = mTreatData.btype;
                TreatSoldierPopup.Show(data as ArenaTrainSoldierValue, TreatValue);
                break;
            default:
                break;
        }
    }

    private void OnFastClearCD(object obj)
    {
        // Ignores speed-up confirmations from FastPopups this view didn't open, or that arrive
        // while the view is inactive.
        if (!isOpenFastPopup || !gameObject.activeInHierarchy)
        {
            return;
        }

        SFastClearCD popupData = (SFastClearCD)obj;
        mModel.FastSoldierProcess(EArenaType.Hospital, popupData.itemID, popupData.number, popupData.buyFlag);
    }

    /// <summary>
    /// fast 0 pays mCoinCost in the current resource; any other value pays mGemCost in gold. Both
    /// paths send the same request string and total count.
    /// </summary>
    private void OnClickTreat(int fast = 0)
    {
        AudioManager.PlayButtonSound();
        if ( 0 == fast && GetCostResourceSum() < mCoinCost)
        {
            // Not enough resource opens the resource-use popup; eventHandler refreshes the coin
            // label when it reports back.
            BigMapResourceUsePopup.Show(mResourceType, eventHandler, 33, mCoinCost, 4);
        }
        else if (fast != 0)
        {
            if (mUserData.gold < mGemCost)
            {
                // Choosing option 1 in the shortage alert opens the Pay module; any other choice
                // does nothing.
                Alert.Show(XmlModel.GetLanguage("under_payTip"), XmlModel.GetLanguage("com_tips"), 2, null, (int select) =>
                {
                    if (select == 1)
                    {
                        ModuleManager.Show("Pay",false);
                    }
                }, null, null,false);
            }
            else
            {
                GoldAlert.Show(SettingConfig.isGoldTreatSoldier, string.Format(XmlModel.GetLanguage("arena_treat_gem_confirm"), mGemCost), XmlModel.GetLanguage("com_tips"), 2, null, (int detail) =>
                {
                    if (detail == 1)
                    {
                        // The request is sent only when the confirmation returns 1.
                        mModel.TrainSoldier(mAllTreatID_Num.ToString(), mAllTreatTotalNum, EArenaType.Hospital, fast);
                    }
                });
            }
        }
        else
        {
            mModel.TrainSoldier(mAllTreatID_Num.ToString(), mAllTreatTotalNum, EArenaType.Hospital, fast);
        }
    }

    private void eventHandler(string type, object data)
    {
        // Ignores its arguments and only re-reads the current resource total.
        mLbCoin.text = StringHelper.FormatNumber(GetCostResourceSum());
    }

    private void OnDestroy()
    {
        // The null checks cover destruction before Start has assigned the models.
        if (mModel != null)
        {
            mModel.RemoveObserver("HospitalView", DisplayView);
            mModel.RemoveObserver("TreatSuccess", ShowTreatSuccess);
        }

        if (mGlobalModel != null)
        {
            mGlobalModel.RemoveObserver("FastClearCD", OnFastClearCD);
        }
        
        // Cancels a pending tick so CounterTreat doesn't run on a destroyed view.
        UpdateManager.GetInstance().RemoveDelayCall(CounterTreat);
    }
}
