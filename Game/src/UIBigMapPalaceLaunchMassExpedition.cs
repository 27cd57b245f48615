/*
 * Drives the panel that launches a mass expedition toward the map cell held in mData. The player
 * sets soldier amounts per row, picks heroes (up to mMaxHeroCount) and a gathering time, then
 * confirms, which sends an assembly request through BigMapModel. Start wires the widgets and
 * registers observers, then asks the big-map and training models for outing heroes, bonuses and
 * the army. Their replies build the soldier rows, apply the speed bonus and refresh the limits.
 * Hero choice and soldier edits both lead to UpdateInfo, which recomputes mMaxSoldier, the cap
 * that OnChangeSoldier clamps against. Closing or a successful assembly clears the model's heroes
 * and destroys the object, and OnDestroy then unregisters the observers.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// @article: 发起集结远征
/// </summary>
public class UIBigMapPalaceLaunchMassExpedition : UIScriptBehaviour
{
    /// <summary>
    /// 标题
    /// </summary>
    private UILabel mTitle;
    private UIGrid mGrid;
    private UILabel mSoldierCount;
    private UILabel mSoldierMax;
    private UILabel mSoldierLimit;
    private UILabel mSoldierLimitTips;
    private UILabel mMoveTime;
    private UILabel mMoveTimeAtt;
    private UILabel mConfirmLabel;
    private UILabel mPrompt;
    private UIBigMapHeroHeadRender[] mHeads;
    private UIButton mBtnSelectHero;
    private UIButton mBtnHeads;
    private UILabel mTimeLabel;
    private GameObject mTimeSelcteor;
    /// <summary>
    /// Index into the comma-separated gather-time config. It starts at 0, matching the label shown
    /// on open, and is replaced by the digits in the clicked option's name.
    /// </summary>
    private int mSelectTimeType;
    /// <summary>
    /// Cap on the total soldiers sent: the smaller of the hero-derived count and the war hall cap,
    /// recomputed by UpdateInfo.
    /// </summary>
    private int mMaxSoldier;
    /// <summary>
    /// Total of all soldier row values, rebuilt by OnChangeSoldier; a send is refused while it is
    /// 0.
    /// </summary>
    private int mCurrentSolider;
    /// <summary>
    /// Sum of quality_id times the per-quality figure over the selected heroes; fed to
    /// BigMapHelper.CalculateSoldierNum in UpdateInfo.
    /// </summary>
    private int mAdditionSoldier;
    private int mMaxHeroCount;
    private int mAdditionHeroQuality;
    /// <summary>
    /// Passed unchanged to DoAssembly; stays 1 unless the Stype setter is used.
    /// </summary>
    private int mStype = 1;

    /// <summary>
    /// Soldier row renderers, created on demand and reused; the list only grows, so it can hold
    /// more rows than there are soldier types.
    /// </summary>
    private List<UIBigMapExpeditionRender> mListRender;
    /// <summary>
    /// Current hero choice, replaced as a whole by SetSelectHeroes and sent as hero ids by
    /// DoExpedtion.
    /// </summary>
    private List<BigMapHeroValue> mListSelectHeroes;
    private UIBigMapExpeditionSelectHero mSelectHero;
    private BigMapAdditionValue mAddition;

    private TrainingModel mTrainingModel;
    private BigMapModel mModel;

    protected override void Start()
    {
        Transform panel = transform.Find("Canvas");
        mTitle = UnityHelper.GetLabel(panel, "Title/Label");
        mTitle.text = XmlModel.GetLanguage("bigmap_faqijijie");
        mGrid = UnityHelper.Get<UIGrid>(panel, "Grid");
        mSoldierCount = UnityHelper.GetLabel(panel, "Grid/SoldierCount/Label1");
        mSoldierMax = UnityHelper.GetLabel(panel, "Grid/SoldierCount/Label2");
        mSoldierLimit = UnityHelper.GetLabel(panel, "Grid/SoldierLimit/Label2");
        mSoldierLimitTips = UnityHelper.GetLabel(panel, "Grid/SoldierLimit/Label1");
        mSoldierLimitTips.text = XmlModel.GetLanguage("bigmap_jijieshuliang");
        mMoveTime = UnityHelper.GetLabel(panel, "Grid/MoveTime/Label1");
        mMoveTimeAtt = UnityHelper.GetLabel(panel, "Grid/MoveTime/Label2");
        mBtnHeads = UnityHelper.GetButton(panel, "Heads");
        mHeads = mBtnHeads.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
        mTimeSelcteor = UnityHelper.GetObject(panel, "TimeSelector");
        mTimeLabel = UnityHelper.GetLabel(panel, "MassTime/Time/Label");
        mConfirmLabel = UnityHelper.GetLabel(panel, "Confirm/Label");
        mPrompt = UnityHelper.GetLabel(panel, "Prompt");
        mPrompt.text = XmlModel.GetLanguage("bigmap_meiyoushibing");
        mBtnSelectHero = UnityHelper.GetButton(panel, "SelectHero");
        UIButton btnQuick = UnityHelper.GetButton(panel, "SelectHero/Quick");
        UIButton btnConfirm = UnityHelper.GetButton(panel, "Confirm");
        UIButton btnClose = UnityHelper.GetButton(panel, "btnClose");

        EventDelegate.Add(mBtnSelectHero.onClick, OnClickSelectHero);
        EventDelegate.Add(mBtnHeads.onClick, OnClickSelectHero);
        EventDelegate.Add(btnQuick.onClick, OnClickSelectHeroQuick);
        EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        UIEventListener.Get(mTimeSelcteor).onClick = OnClickTimeSelector;
        UIEventListener.Get(mTimeLabel.transform.parent.gameObject).onClick = OnClickMassTime;
        UnityHelper.SetLabelText(panel, "SelectHero/Label", "bigmap_tips4");
        UnityHelper.SetLabelText(panel, "SelectHero/Quick/Label", "bigmap_kuaisu");
        UnityHelper.SetLabelText(panel, "MassTime/Label", "bigmap_jijieshijian");

        GameObject timeGrid = UnityHelper.GetObject(mTimeSelcteor, "Grid");
        UILabel[] arrLabels = timeGrid.GetComponentsInChildren<UILabel>(true);
        // Label i shows config entry i, so the selector needs no more labels than the config has
        // entries, or szTimes[i] goes out of range.
        string[] szTimes = XmlModel.GetLanguage("bigmap_masstime_config").Split(',');
        for (int i = 0; i < arrLabels.Length; ++i)
        {
            arrLabels[i].text = string.Format(XmlModel.GetLanguage("bigmap_masstime"), szTimes[i]);
            UIEventListener.Get(arrLabels[i].gameObject).onClick = OnSelectTime;
        }
        // Shows entry 0, which matches the default mSelectTimeType of 0.
        mTimeLabel.text = string.Format(XmlModel.GetLanguage("bigmap_masstime"), szTimes[0]);

        mModel = ModelManager.GetModel<BigMapModel>();
        // Observers are added before the requests below so that their replies reach this panel.
        mModel.AddObserver("AssemblySucceed", OnAssemblySucceed);
        mModel.AddObserver("GetAdditionSucceed", OnGetAdditionSucceed);
        mModel.DoGetGoOutHero();
        mModel.DoGetAddition();

        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        // The arena view reply's data is ignored; the handler calls Initialize, which reads the
        // army from GlobalModel instead.
        mTrainingModel.AddObserver("ArenaView", OnGetSoldierSucced);
        mTrainingModel.OpenArenaView(EArenaType.City);
        base.Start();
    }

    protected override void CommitData()
    {
        BigMapInfoListValue data = mData as BigMapInfoListValue;
        // Base travel time with no tech bonus and a 0% label; OnGetAdditionSucceed overwrites both
        // once the bonuses arrive.
        int time = BigMapHelper.GetMoveTime(data.x, data.y, 14);
        mMoveTime.text = TimeHelper.GetStringWithoutHour(time);
        mMoveTimeAtt.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), "0%");
        mConfirmLabel.text = XmlModel.GetLanguage("bigmap_chufa");

        UpdateInfo();
    }

    /// <summary>
    /// 刷新
    /// </summary>
    private void UpdateInfo()
    {
        string[] soldierAddition = XmlModel.GetLanguage("bigmap_mass_expedition_config").Split(',');
        float soldierBuff = mModel.GetSoliderBuff();
        UserValue value = GlobalModel.GetUser();
        CityModel cityModel = ModelManager.GetModel<CityModel>();
        mSoldierCount.text = mCurrentSolider.ToString("N0");
        // Config row is chosen by war hall level; with no row, the limit labels and mMaxSoldier
        // keep their previous values.
        XmlWarhall xmlWarhall = XmlModel.Get<XmlWarhall>(ModelManager.GetModel<CityModel>().warHallLevel);
        if (xmlWarhall != null)
        {
            mSoldierLimit.text = (xmlWarhall.aggregation * (1 + soldierBuff)).ToString("N0");
            // Takes the smaller value. E.g. aggregation 10000 with buff 0.2 gives a cap of 12000;
            // a hero-derived count of 8000 sets mMaxSoldier to 8000, while 15000 would give 12000.
            mMaxSoldier = BigMapHelper.CalculateSoldierNum(mAdditionSoldier) <= (int)(xmlWarhall.aggregation * (1 + soldierBuff))
                ? BigMapHelper.CalculateSoldierNum(mAdditionSoldier)
                : (int)(xmlWarhall.aggregation * (1 + soldierBuff));
            mSoldierMax.text = "/" + mMaxSoldier.ToString("N0");
        }
    }

    private void OnDestroy()
    {
        // Unregisters only when mIsStart is set, because the observers are added in Start.
        if (mIsStart)
        {
            mModel.RemoveObserver("AssemblySucceed", OnAssemblySucceed);
            mModel.RemoveObserver("GetAdditionSucceed", OnGetAdditionSucceed);
            mTrainingModel.RemoveObserver("ArenaView", OnGetSoldierSucced);
        }
    }

    /// <summary>
    /// Builds one soldier row per army entry with num &gt; 0, reusing renders made by earlier
    /// calls.
    /// </summary>
    private void Initialize()
    {
        if (mListRender == null)
        {
            mListRender = new List<UIBigMapExpeditionRender>();
        }
        mListSelectHeroes = new List<BigMapHeroValue>();
        UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Canvas/ScrollView/Grid");
        GameObject prefab = AssetManager.LoadAtModule("BigMapExpeditionRender", "BigMap");
        ArenaOpenSoldierValue armyValue = GlobalModel.GetInstance().ArmyValue;
        List<ArenaSoldierValue> listSolider = new List<ArenaSoldierValue>();
        for (int i = 0; i < armyValue.soldierList.Length; ++i)
        {
            if (armyValue.soldierList[i].num > 0)
            {
                listSolider.Add(armyValue.soldierList[i]);
            }
        }

        // Creates only the renders still missing: with 3 existing and 5 soldier types, it adds 2.
        for (int i = mListRender.Count; i < listSolider.Count; ++i)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
            UIBigMapExpeditionRender render = go.GetComponent<UIBigMapExpeditionRender>();
            render.eventHandler = OnChangeSoldier;
            mListRender.Add(render);
        }

        for (int i = 0; i < mListRender.Count; ++i)
        {
            // Every row restarts at 0. Rows past the soldier count are hidden, not destroyed.
            mListRender[i].Value = 0;
            mListRender[i].gameObject.SetActive(i < listSolider.Count);
            if (i < listSolider.Count)
            {
                mListRender[i].Data = listSolider[i];
            }
        }

        grid.repositionNow = mListRender.Count > 0;
        // The prompt depends on the render count, so it shows only while no render has ever been
        // created.
        mPrompt.gameObject.SetActive(mListRender.Count == 0);
        mMaxHeroCount = BigMapHelper.MaxExpeditionHeroCount;
        // Five head slots found by name; slots at or past mMaxHeroCount show a lock. E.g. a max of
        // 3 locks slots 3 and 4.
        for (int i = 0; i < 5; ++i)
        {
            GameObject objLock = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Lock");
            GameObject objAdd = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Add");
            objLock.SetActive(i >= mMaxHeroCount);
            objAdd.SetActive(i < mMaxHeroCount);
        }
    }

    private void SetSelectHeroes(List<BigMapHeroValue> list)
    {
        mListSelectHeroes = new List<BigMapHeroValue>(list);
        // An empty selection shows the select button again and zeroes both hero bonuses before
        // refreshing.
        if (list == null || list.Count == 0)
        {
            mBtnSelectHero.gameObject.SetActive(true);
            mBtnHeads.gameObject.SetActive(false);
            mAdditionSoldier = 0;
            mAdditionHeroQuality = 0;
            UpdateInfo();
            return;
        }

        int power = 0;
        mBtnSelectHero.gameObject.SetActive(false);
        mBtnHeads.gameObject.SetActive(true);
        // Only the first mHeads.Length heroes get a visible head; any remaining head slots are
        // hidden.
        for (int i = 0; i < mHeads.Length; ++i)
        {
            if (i < list.Count)
            {
                mHeads[i].gameObject.SetActive(true);
                mHeads[i].Data = list[i].hero;
                power += list[i].power;
                mAdditionHeroQuality += list[i].hero.quality_id;
            }
            else
            {
                mHeads[i].gameObject.SetActive(false);
            }
        }

        // The third comma field is the soldier bonus per quality point: qualities 3 and 4 with a
        // figure of 100 give mAdditionSoldier 700.
        string[] additionSetting = XmlModel.GetLanguage("bigmap_expedition_config").Split(',');
        int addPer = int.Parse(additionSetting[2]);
        mAdditionSoldier = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            mAdditionSoldier += list[i].hero.quality_id * addPer;
        }

        UpdateInfo();
    }

    /// <summary>
    /// 获得行军士兵数量
    /// </summary>
    /// <param name="data"></param>
    private void OnGetSoldierSucced(object data)
    {
        Initialize();
    }

    private void OnAssemblySucceed(object data)
    {
        // After the assembly succeeds, this opens the Family window and closes the panel through
        // OnClickClose.
        Window.Show("Family", 3);
        LabelAlert.Show(XmlModel.GetLanguage("bigmap_jijiechenggong"), null, 1.5f, 888);
        OnClickClose();
    }

    /// <summary>
    /// 获取总加成
    /// </summary>
    /// <param name="data"></param>
    private void OnGetAdditionSucceed(object data)
    {
        mAddition = data as BigMapAdditionValue;
        if (mAddition == null) return;
        BigMapInfoListValue infoValue = mData as BigMapInfoListValue;
        // techSpeed is read as tenths of a percent: 200 divides a time of 1200 by 1.2, giving
        // 1000, and the label shows 20%. Integer division makes 205 also show 20%.
        float moveTime = BigMapHelper.GetMoveTime(infoValue.x, infoValue.y, 14)
            / (1 + mAddition.techSpeed / 1000.0f);
        mMoveTime.text = TimeHelper.GetStringWithoutHour((int)moveTime);
        mMoveTimeAtt.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), (mAddition.techSpeed / 10) + "%");
        UpdateInfo();
    }

    /// <summary>
    /// 改变士兵数量
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnChangeSoldier(string type, object data)
    {
        // Rebuilds the total from scratch: sums every other row, then clamps the edited row to
        // what mMaxSoldier leaves.
        UIBigMapExpeditionRender current = data as UIBigMapExpeditionRender;
        mCurrentSolider = 0;
        int currentValue = current.Value;
        for (int i = 0; i < mListRender.Count; ++i)
        {
            if (mListRender[i] != current && mListRender[i].Value > 0)
            {
                mCurrentSolider += mListRender[i].Value;
            }
        }
        int remainCanUseSoldier = mMaxSoldier - mCurrentSolider;
        // E.g. max 5000, other rows 3000, edited row 2500: remain is 2000, so the row is set to
        // 2000 and the total becomes 5000.
        if (currentValue > remainCanUseSoldier)
        {
            // If the other rows already exceed the cap, remain is negative and the edited row is
            // forced to 0.
            currentValue = Mathf.Max(0, remainCanUseSoldier);
            current.Value = currentValue;
        }
        mCurrentSolider += currentValue;
        UpdateInfo();
    }

    #region 选择武将
    private void OnClickSelectHero()
    {
        // The hero picker is created once as a child and reused. Each open passes it the current
        // choice, and its onTrigger returns the new list to OnSelectHero.
        if (mSelectHero == null)
        {
            GameObject prefab = AssetManager.LoadAtModule("BigMapExpeditionSelectHero", "BigMap");
            GameObject go = NGUITools.AddChild(gameObject, prefab);
            mSelectHero = go.GetComponent<UIBigMapExpeditionSelectHero>();
            mSelectHero.onTrigger = OnSelectHero;
        }

        mSelectHero.SetSelectHeroes(mListSelectHeroes);
        mSelectHero.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择武将
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    private void OnSelectHero(string type, object data)
    {
        SetSelectHeroes(data as List<BigMapHeroValue>);
    }

    /// <summary>
    /// 快速选择武将
    /// </summary>
    private void OnClickSelectHeroQuick()
    {
        // Takes heroes in model order, skips those already out, and marks each taken hero selected
        // in the collection until mMaxHeroCount are taken.
        List<BigMapHeroValue> list = new List<BigMapHeroValue>();
        ListCollection heros = mModel.GetAllHeroes();
        for (int i = 0; i < heros.Count; ++i)
        {
            BigMapHeroValue value = heros[i] as BigMapHeroValue;
            if (mModel.IsGoOutHero(value.hero.hero_id))
            {
                continue;
            }

            value.isSelected = true;
            heros.UpdateItem(value);
            list.Add(value);
            if (list.Count >= mMaxHeroCount)
            {
                break;
            }
        }

        // If no hero is eligible, only an alert shows and the previous choice stays.
        if (list.Count == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips5"), null, 1.5f, 888);
            return;
        }
        SetSelectHeroes(list);
    }
    #endregion

    private void OnClickMassTime(GameObject go)
    {
        AudioManager.PlayButtonSound();
        // Toggles the time dropdown; the other time handlers call this to close it.
        mTimeSelcteor.SetActive(!mTimeSelcteor.activeSelf);
    }

    private void OnClickTimeSelector(GameObject go)
    {
        AudioManager.PlayButtonSound();
        OnClickMassTime(null);
    }

    private void OnSelectTime(GameObject go)
    {
        AudioManager.PlayButtonSound();
        UILabel label = go.GetComponent<UILabel>();
        mTimeLabel.text = label.text;
        // The index comes from the object name: "Time2" gives 2. Each option must be named Time
        // plus its position in the config.
        mSelectTimeType = int.Parse(go.name.Replace("Time", string.Empty));
        OnClickMassTime(null);
    }

    private void OnClickConfirm()
    {
        AudioManager.PlayButtonSound();
        if (mCurrentSolider == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips6"), null, 1.5f, 888);
            return;
        }

        BigMapInfoListValue info = mData as BigMapInfoListValue;

        BigMapInfoListValue mainCityData = mModel.GetMainCityCell();
        // While the player's main city still has protection time left, a confirmation is asked
        // first; only choice 1 sends.
        if (mainCityData != null && mainCityData.userInfo != null && mainCityData.userInfo.protectTime > TimeHelper.ticks)
        {
            Alert.Show(XmlModel.GetLanguage("bigmap_tips13"), XmlModel.GetLanguage("com_tips"), 2, null, (detail) =>
            {
                if (detail == 1)
                {
                    DoExpedtion();
                }
            });
        }
        else
        {
            DoExpedtion();
        }
    }

    private void DoExpedtion()
    {
        string soliderData = string.Empty;
        string heroData = string.Empty;

        // Rows with soldiers become s_type:s_lv:count joined by '|', e.g. "1:3:500|2:1:200".
        for (int i = 0; i < mListRender.Count; ++i)
        {
            if (mListRender[i].Value > 0)
            {
                ArenaSoldierValue soldier = mListRender[i].Data as ArenaSoldierValue;
                XmlSTrain xmlSTrain = XmlModel.Get<XmlSTrain>(soldier.id);
                if (soliderData != string.Empty)
                {
                    soliderData += '|';
                }
                soliderData += xmlSTrain.s_type + ":" + xmlSTrain.s_lv + ":" + mListRender[i].Value;
            }
        }

        // Hero ids are joined by ','; the string is empty when no hero is chosen.
        for (int i = 0; i < mListSelectHeroes.Count; ++i)
        {
            if (heroData != string.Empty)
            {
                heroData += ',';
            }
            heroData += mListSelectHeroes[i].hero.hero_id;
        }

        string[] timeSetting = XmlModel.GetLanguage("bigmap_masstime_config").Split(',');
        // Reads the chosen entry of the same config the labels used and multiplies it by 60 before
        // sending.
        int minite = int.Parse(timeSetting[mSelectTimeType]) * 60;
        mModel.DoAssembly(minite, soliderData, heroData, mStype);
    }

    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        // Clears the model's heroes before Destroy, which also triggers OnDestroy and removes the
        // observers.
        mModel.ClearHeroes();
        Destroy(gameObject);
    }

    /// <summary>
    /// Write-only; set it before confirming to change the type sent with DoAssembly.
    /// </summary>
    public int Stype
    {
        set { mStype = value; }
    }
}
