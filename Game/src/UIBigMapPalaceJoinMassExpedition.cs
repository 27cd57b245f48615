/*
 * Panel for sending soldiers to join a mass expedition at a city. Start binds the labels and
 * buttons, subscribes to BigMapModel and TrainingModel notifications, and requests hero, bonus and
 * army data. CommitData then fills in travel time and the remaining capacity from the bound
 * BigMapWangChengAssemblyValue. The army reply builds one row per soldier type the player holds,
 * and rows report changes to OnChangeSoldier, which clamps the changed row so the picked total
 * stays within both caps and keeps mCurrentSolider equal to that total. Quick fill and Clear
 * rewrite row values, and Confirm sends the picked rows as a soldier string with the target point
 * and expedition type; a successful send closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBigMapPalaceJoinMassExpedition : UIScriptBehaviour
{
    private UILabel mTitle;
    private UILabel mSoldierCount;
    private UILabel mSoldierMax;
    private UILabel mSoldierLimit;
    private UILabel mSoldierLimitTips;
    private UILabel mMoveTime;
    private UILabel mMoveTimeAtt;
    private UILabel mConfirmLabel;
    private UILabel mPrompt;

    private UIButton mBtnQuick;
    private UIButton mBtnClear;

    private UILabel mQuickLabel;
    private GameObject mQuickTypeSelector;
    /// <summary>
    /// Chooses the quick-fill ordering: 1 sorts with ArmyValueComparer1, and any other value sorts
    /// with ArmyValueComparer2; only the Type1 and Type2 buttons change it.
    /// </summary>
    private int mSelectQuickType = 1;

    private int mLimitSoldier = 0; //限制士兵 = 万法之塔上限 - 已派出
    private int mMaxSoldier = 0;   //上限士兵
    private int mCurrentSolider = 0; //已派出
    /// <summary>
    /// Passed to BigMapHelper.CalculateSoldierNum when UpdateInfo finds mMaxSoldier set to -1.
    /// </summary>
    private int mAdditionSoldier = 0;

	/// <summary>
	/// Rows built by Initialize; hidden rows are kept for reuse, so Count can be larger than the
	/// number of soldier types shown.
	/// </summary>
	private List<UIBigMapExpeditionRender> mListRender;

    private BigMapAdditionValue mAddition;

    private TrainingModel mTrainingModel;
    private BigMapModel mModel;

    /// <summary>
    /// Holds this default until CommitData or the bonus reply recomputes it from the bound data
    /// through GetExpeditionType.
    /// </summary>
    private int mExpeditionType = (int)BigMapExpeditionType.Go_to_main_city;//出征类型

    public UIBigMapPalaceJoinMassExpedition()
        :base()
    {

    }

    protected override void Start()
    {
        Transform view = this.transform.Find("Canvas");
        mTitle = UnityHelper.GetLabel(view, "Title/Label");
        mTitle.text = XmlModel.GetLanguage("bigmap_canyujijie");

        mSoldierCount = UnityHelper.GetLabel(view, "Grid/SoldierCount/Label1");
        mSoldierMax = UnityHelper.GetLabel(view, "Grid/SoldierCount/Label2");
        mSoldierLimit = UnityHelper.GetLabel(view, "Grid/SoldierLimit/Label2");
        mSoldierLimitTips = UnityHelper.GetLabel(view, "Grid/SoldierLimit/Label1");
        mSoldierLimitTips.text = XmlModel.GetLanguage("bigmap_jijieshuliang");
        mMoveTime = UnityHelper.GetLabel(view, "Grid/MoveTime/Label1");
        mMoveTimeAtt = UnityHelper.GetLabel(view, "Grid/MoveTime/Label2");
        mQuickTypeSelector = UnityHelper.GetObject(view, "TypeSelector");
        mQuickLabel = UnityHelper.GetLabel(view, "Quick/Label");

        mConfirmLabel = UnityHelper.GetLabel(view, "Confirm/Label");
        mPrompt = UnityHelper.GetLabel(view, "Prompt");
        mPrompt.text = XmlModel.GetLanguage("bigmap_meiyoushibing");

        mBtnQuick = UnityHelper.GetButton(view, "Quick");
        mBtnClear = UnityHelper.GetButton(view, "Clear");
        UIButton typeSelector = UnityHelper.GetButton(view, "QuickType");
        UIButton type1 = UnityHelper.GetButton(mQuickTypeSelector, "Type1");
        UIButton type2 = UnityHelper.GetButton(mQuickTypeSelector, "Type2");
        
        UIButton btnConfirm = UnityHelper.GetButton(view, "Confirm");
        
        UIButton btnClose = UnityHelper.GetButton(view, "btnClose");
        
        EventDelegate.Add(mBtnQuick.onClick, new EventDelegate.Callback(OnClickQuick));
        EventDelegate.Add(mBtnClear.onClick, new EventDelegate.Callback(OnClickClear));
        EventDelegate.Add(typeSelector.onClick, new EventDelegate.Callback(OnClickQuickType));
        EventDelegate.Add(type1.onClick, new EventDelegate.Callback(OnClickQuickType1));
        EventDelegate.Add(type2.onClick, new EventDelegate.Callback(OnClickQuickType2));
        EventDelegate.Add(btnConfirm.onClick, new EventDelegate.Callback(OnClickConfirm));
        EventDelegate.Add(btnClose.onClick, new EventDelegate.Callback(OnClickClose));
        UIEventListener.Get(mQuickTypeSelector).onClick = OnClickQuickSelector;


        UnityHelper.SetLabelText(view, "SelectHero/Label", "bigmap_tips4");
        UnityHelper.SetLabelText(view, "SelectHero/Quick/Label", "bigmap_kuaisu");
        UnityHelper.SetLabelText(view, "Quick/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(view, "Clear/Label", "bigmap_qingchu");
        UnityHelper.SetLabelText(view, "TypeSelector/Type1/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(view, "TypeSelector/Type2/Label", "bigmap_fuzhong");

        // The observers are added before the requests below are sent, so the handlers are in place
        // whenever the replies arrive.
        mModel = ModelManager.GetModel<BigMapModel>();
        mModel.AddObserver("AddAttackQueueSucceed", new NotificationObserver(OnAttackSucceed));
        mModel.AddObserver("GetAdditionSucceed", new NotificationObserver(OnGetAdditionSucceed));

        mModel.DoGetGoOutHero();
        mModel.DoGetAddition();

        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        mTrainingModel.AddObserver("ArenaView", new NotificationObserver(OnGetSoldierSucced));
        // The "ArenaView" reply runs Initialize, which is what creates the soldier rows; until it
        // arrives, mListRender stays null and quick fill does nothing.
        mTrainingModel.OpenArenaView(EArenaType.City);

        base.Start();
    }

    protected override void CommitData()
    {
        BigMapWangChengAssemblyValue data = mData as BigMapWangChengAssemblyValue;

        // This first travel time has no speed bonus; OnGetAdditionSucceed overwrites it once the
        // bonus data arrives.
        mExpeditionType = GetExpeditionType();
        int moveTime = BigMapHelper.GetMoveTime(data.akx, data.aky, mExpeditionType);

        // Example: armyMax 50000 with armyCur 42000 leaves 8000 for this player to add.
        mLimitSoldier = data.armyMax - data.armyCur;
        mMoveTime.text = TimeHelper.GetStringWithoutHour(moveTime);
        // Shows a 0% bonus as a placeholder until the bonus reply replaces it.
        mMoveTimeAtt.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), "0%");
        mConfirmLabel.text = XmlModel.GetLanguage("bigmap_chufa");
        mSoldierLimit.text = mLimitSoldier.ToString("N0");
        UpdateInfo();
    }

    private void UpdateInfo()
    {
        // -1 means the cap has to be computed here rather than taken from the MaxSoldiers setter.
        if (mMaxSoldier == -1)
        {
            mMaxSoldier = BigMapHelper.CalculateSoldierNum(mAdditionSoldier);
        }

        mSoldierCount.text = mCurrentSolider.ToString("N0");
        mSoldierMax.text = "/" + mMaxSoldier.ToString("N0");
        // Exactly one of Quick and Clear is visible: Quick when nothing is picked, Clear once any
        // soldier is picked.
        mBtnQuick.gameObject.SetActive(mCurrentSolider == 0);
        mBtnClear.gameObject.SetActive(mCurrentSolider > 0);
    }

    private void OnDestroy()
    {
        // mModel and mTrainingModel are only assigned in Start, so observers are removed only when
        // Start has run.
        if (mIsStart)
        {
            mModel.RemoveObserver("AddAttackQueueSucceed", new NotificationObserver(OnAttackSucceed));
            mModel.RemoveObserver("GetAdditionSucceed", new NotificationObserver(OnGetAdditionSucceed));
            mTrainingModel.RemoveObserver("ArenaView", new NotificationObserver(OnGetSoldierSucced));
        }
    }

    private void Initialize()
    {
        // The list is created once and kept, so the growth loop below only adds missing rows.
        // Later replies reuse the existing render objects in the grid, each reset to none picked.
        if (mListRender == null)
        {
            mListRender = new List<UIBigMapExpeditionRender>();
        }
        UIGrid grid = UnityHelper.Get<UIGrid>(transform, "Canvas/ScrollView/Grid");
        GameObject render = AssetManager.LoadAtModule("BigMapExpeditionRender", "BigMap");

        ArenaOpenSoldierValue armyValue = GlobalModel.GetInstance().ArmyValue;
        List<ArenaSoldierValue> list = new List<ArenaSoldierValue>();

        // Soldier types with a zero count get no row.
        for (int i = 0; i < armyValue.soldierList.Length; i++)
        {
            if (armyValue.soldierList[i].num > 0)
            {
                list.Add(armyValue.soldierList[i]);
            }
        }

        // Adds only the rows that are missing; existing rows are never destroyed.
        for (int i = mListRender.Count; i < list.Count; i++)
        {
            GameObject item = NGUITools.AddChild(grid.gameObject, render);
            UIBigMapExpeditionRender soldier = item.GetComponent<UIBigMapExpeditionRender>();
            soldier.eventHandler = new TypeEventHandler(OnChangeSoldier);
            mListRender.Add(soldier);
        }

        for (int i = 0; i < mListRender.Count; i++)
        {
            mListRender[i].Value = 0;
            // Extra rows from an earlier, larger list are hidden and keep their old Data.
            mListRender[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count)
            {
                mListRender[i].Data = list[i];
            }
        }

        grid.repositionNow = mListRender.Count > 0;
        mPrompt.gameObject.SetActive(mListRender.Count == 0);
    }

    private void OnGetSoldierSucced(object data)
    {
        Initialize();
    }

    private void OnAttackSucceed(object data)
    {
        this.OnClickClose();
    }

    /// <summary>
    /// Runs for each bonus reply; a reply that is not a BigMapAdditionValue is ignored, and the
    /// earlier labels stay as they are.
    /// </summary>
    private void OnGetAdditionSucceed(object data)
    {
        mAddition = data as BigMapAdditionValue;
        if (mAddition == null)
        {
            return;
        }

        BigMapWangChengAssemblyValue variable = mData as BigMapWangChengAssemblyValue;
        mExpeditionType = GetExpeditionType();

        // techSpeed is in thousandths. Example: a base of 600 seconds with techSpeed 250 gives 600
        // / 1.25 = 480 seconds.
        float time = BigMapHelper.GetMoveTime(variable.akx, variable.aky, mExpeditionType) / (1f + mAddition.techSpeed / 1000f);

        mMoveTime.text = TimeHelper.GetStringWithoutHour((int)time);
        // The same value divided by 10 is shown as a percentage; for example, 250 is shown as 25%.
        mMoveTimeAtt.text = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), mAddition.techSpeed / 10 + "%");
        UpdateInfo();
    }

    private void OnChangeSoldier(string type, object data)
    {
        UIBigMapExpeditionRender render = data as UIBigMapExpeditionRender;
        mCurrentSolider = 0;
        int num = render.Value;

        for (int i = 0; i < mListRender.Count; i++)
        {
            // Sums every other row, so the changed row can be clamped against the space they
            // leave.
            if (mListRender[i] != render && mListRender[i].Value > 0)
            {
                mCurrentSolider += mListRender[i].Value;
            }
        }
        //mMaxSoldier:上限 mLimitSoldier:最大上限
        int max = Mathf.Min(mMaxSoldier, mLimitSoldier) - mCurrentSolider;

        if (num > max)
        {
            // If the other rows already use up the cap, max is negative and the row is forced to 0
            // rather than a negative value.
            num = Mathf.Max(0, max);
            render.Value = num;
        }

        mCurrentSolider += num;

        UpdateInfo();
    }

    private void OnClickQuick()
    {
        if (this.mListRender == null)
        {
            return;
        }

        AudioManager.PlayButtonSound();

        ArenaOpenSoldierValue armyValue = GlobalModel.GetInstance().ArmyValue;
        // Copies the full army list, including types with zero count, so sorting does not reorder
        // the shared GlobalModel array.
        List<ArenaSoldierValue> list = new List<ArenaSoldierValue>(armyValue.soldierList);

        if (mSelectQuickType == 1)
        {
            list.Sort(BigMapHelper.ArmyValueComparer1.Instance);
        }
        else
        {
            list.Sort(BigMapHelper.ArmyValueComparer2.Instance);
        }

        // Maps each row's Data object back to its row. Dictionary.Add throws if two rows share the
        // same Data.
        Dictionary<object, UIBigMapExpeditionRender> dict = new Dictionary<object, UIBigMapExpeditionRender>();

        for (int i = 0; i < mListRender.Count; i++)
        {
            mListRender[i].Value = 0;
            dict.Add(mListRender[i].Data, mListRender[i]);
        }

        int total = 0; 
        int num = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // Fills in sorted order until mMaxSoldier is reached. Example: cap 1000 with counts
            // 600 then 700 gives 600, then min(400, 700) = 400, and the loop stops.
            num = Mathf.Min(mMaxSoldier - total, list[i].num);
            if (num > 0)
            {
                // Only positive amounts are assigned; each such soldier entry must be the Data of
                // a row, or the indexer throws.
                dict[list[i]].Value = num;
            }
            total += num;

            if (total >= mMaxSoldier)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 这里不清除英雄 英雄下次还应该被记录
    /// </summary>
    private void OnClickClear()
    {
        AudioManager.PlayButtonSound();

        // With nothing picked there is nothing to reset; the remembered heroes are left in the
        // model as well.
        if (mCurrentSolider == 0)
        {
            return;
        }

        for (int i = 0; i < mListRender.Count; i++)
        {
            mListRender[i].Value = 0;
        }
    }

    private void OnClickQuickType()
    {
        AudioManager.PlayButtonSound();

        // The selector opens and closes on the same button, toggling on its current visibility.
        mQuickTypeSelector.SetActive(!mQuickTypeSelector.activeSelf);
    }

    private void OnClickQuickSelector(GameObject go)
    {
        AudioManager.PlayButtonSound();

        // Clicking the open selector's background closes it through the same toggle.
        this.OnClickQuickType();
    }

    private void OnClickQuickType1()
    {
        AudioManager.PlayButtonSound();

        mSelectQuickType = 1;
        mQuickLabel.text = XmlModel.GetLanguage("bigmap_gaojie");
        // After the type is stored and the label updated, the toggle closes the selector.
        OnClickQuickType();
    }

    private void OnClickQuickType2()
    {
        AudioManager.PlayButtonSound();

        mSelectQuickType = 2;
        mQuickLabel.text = XmlModel.GetLanguage("bigmap_fuzhong");
        OnClickQuickType();
    }

    private void OnClickConfirm()
    {
        AudioManager.PlayButtonSound();
        // Stops the send with a short alert when no soldiers are picked.
        if (mCurrentSolider == 0)
        {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips6"), null, 1.5f, 888);
            return;
        }

        BigMapInfoListValue player = mModel.GetMainCityCell();

        // If the player's main city has a protection time later than now, a confirmation is shown
        // first, and sending goes ahead only if the dialog returns 1.
        if (player != null && player.userInfo != null && player.userInfo.protectTime > TimeHelper.ticks)
        {
            Alert.Show(XmlModel.GetLanguage("bigmap_tips13"), XmlModel.GetLanguage("com_tips"), 2, null, (int i) =>
            {
                if (i == 1)
                {
                    DoExpedtion();
                }
            });
            return;
        }

        DoExpedtion();
    }
		
    private void DoExpedtion()
    {
        string soldierStr = string.Empty;
        // No heroes are added here, so an empty hero string is sent.
        string heroStr = string.Empty;
        for (int i = 0; i < mListRender.Count; i++)
        {
            if (mListRender[i].Value > 0)
            {
                ArenaSoldierValue soldierValue = mListRender[i].Data as ArenaSoldierValue;
                XmlSTrain st = XmlModel.Get<XmlSTrain>(soldierValue.id);
                if (soldierStr != string.Empty)
                {
                    soldierStr += "|";
                }
                // Each picked row becomes type:level:count, and rows are joined with "|". For
                // example, two rows might give "1:3:500|2:1:200".
                soldierStr += st.s_type + ":" + st.s_lv + ":" + mListRender[i].Value;
            }
        }

        BigMapModel.Point point = GetAttackTarget();
        mModel.DoAddAttackQueue(point.x, point.y, mExpeditionType, soldierStr, heroStr);
    }

    private void OnClickClose()
    {
        AudioManager.PlayCloseSound();
        // Closing clears the model's selected heroes before the panel is destroyed, including when
        // it closes after a successful send.
        mModel.ClearHeroes();
        UnityEngine.Object.Destroy(gameObject);
    }

    private BigMapModel.Point GetAttackTarget()
    {
        BigMapWangChengAssemblyValue data = mData as BigMapWangChengAssemblyValue;

        BigMapModel.Point point = new BigMapModel.Point();

        // These expedition type codes target the coordinates carried in the bound data.
        if (mExpeditionType == 14 || mExpeditionType == 22 || mExpeditionType == 27 ||
            mExpeditionType == 32 || mExpeditionType == 37)
        {
            point.x = data.akx;
            point.y = data.aky;
        }
        else if (mExpeditionType == 15)
        {
            point.x = 201;
            point.y = 201;
        }
        else
        {
            // Other types read the target from the XmlLittleWonder entry keyed by cityType - 1,
            // whose coordinate is stored as "x,y" text.
            XmlLittleWonder lw = XmlModel.Get<XmlLittleWonder>(data.cityType - 1);
            string[] strs = lw.coordinate.Split(',');
            point.x = int.Parse(strs[0]);
            point.y = int.Parse(strs[1]);
        }
        return point;
    }

    private int GetExpeditionType()
    {
        BigMapWangChengAssemblyValue data = mData as BigMapWangChengAssemblyValue;

        // Each cityType from 1 to 5 has its own pair of types: stype 1 picks the Go_to variant,
        // and any other stype picks Attack.
        if (data.cityType == 1)
        {
            return data.stype == 1 ? (int)BigMapExpeditionType.Go_to_main_city : (int)BigMapExpeditionType.Attack_main_city;
        }
        else if (data.cityType == 2)
        {
            return data.stype == 1 ? (int)BigMapExpeditionType.Go_to_Manjia_gate : (int)BigMapExpeditionType.Attack_Manjia_gate;
        }
        else if (data.cityType == 3)
        {
            return data.stype == 1 ? (int)BigMapExpeditionType.Go_to_Hanxi : (int)BigMapExpeditionType.Attack_Hanxi;
        }
        else if (data.cityType == 4)
        {
            return data.stype == 1 ? (int)BigMapExpeditionType.Go_to_Manxun_passage : (int)BigMapExpeditionType.Attack_Manxun_passage;
        }
        else if (data.cityType == 5)
        {
            return data.stype == 1 ? (int)BigMapExpeditionType.Go_to_Shumen : (int)BigMapExpeditionType.Attack_Shumen;
        }
        // Any cityType outside 1 to 5 falls back to the main-city type.
        return (int)BigMapExpeditionType.Go_to_main_city;
    }

    /// <summary>
    /// Write-only way for the opener to set the cap; passing -1 makes UpdateInfo compute the cap.
    /// </summary>
    public int MaxSoldiers
    {
        set
        {
            mMaxSoldier = value;
        }
    }
}
