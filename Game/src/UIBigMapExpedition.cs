/*
 * Runs the big-map expedition panel, where the player picks troop counts for each soldier type and
 * a set of heroes, then sends the march to a target cell. Start wires the buttons, registers model
 * observers and sends requests. The training model's "ArenaView" reply calls Initialize, which
 * builds one slider render for each soldier type that has troops, and the addition reply refines
 * the travel time. Each count change on a render comes back through OnChangeSoldier, which
 * recomputes the totals and clamps to mMaxSoldier before UpdateInfo redraws. Confirm may first
 * raise a protection-time prompt or a buy-attempts prompt before DoExpedtion sends the queue
 * request, and a successful queue closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIBigMapExpedition : UIScriptBehaviour {
    /// <summary>
    /// The integer values are cast and passed to GetMoveTime and DoAddAttackQueue, so each member
    /// keeps its explicit number.
    /// </summary>
    public enum Type {
        Attack      = 2,
        Resource    = 4,
        Monster     = 5,
        Special     = 6,
        Support     = 8,
        Supermine   = 17,
        Boss        = 39,
    }

    /// <summary>
    /// Set by the code that opens the panel. It picks the bag-load or Support layout in CommitData,
    /// the checks in OnClickConfirm, and the type sent with the march.
    /// </summary>
    public Type     type    = Type.Attack;

    private UILabel mTitle;
	private UILabel mSoldierCount;
    private UILabel mSoldierMax;
    private GameObject mBagLoad;
    private UILabel mBagLoadNum;
    private UILabel mBagLoadTips;
    private GameObject mResource;
    private UISprite mResourceIcon;
    private UILabel mResourceNum;
    private UILabel mMoveTime;
    private UILabel mMoveTimeAtt;
    private UILabel mConfirmLabel;
    private UILabel mPrompt;
    private UILabel mPower;
    private UIBigMapHeroHeadRender[] mHeads;
    private UIButton mBtnSelectHero;
    private UIButton mBtnHeads;
    private UIButton mBtnQuick;
    private UIButton mBtnClear;
    private UILabel mQuickLabel;
    private GameObject mQuickTypeSelector;

    private int mMaxSoldier      = 0;   // 最大可携带士兵数
    private int mCurrentSolider  = 0;   // 当前携带士兵人数
    private int mCurrentWeight   = 0;   // 士兵总负重
    /// <summary>
    /// Troop bonus from the selected heroes: the sum of quality_id times the third value of the
    /// expedition config. It feeds CalculateSoldierNum and the HeroQuality row.
    /// </summary>
    private int mAdditionSoldier = 0;
    /// <summary>
    /// Carry bonus in percent from the selected heroes' additions, applied in UpdateInfo as 1 +
    /// value / 100.
    /// </summary>
    private float mAdditionWeight = 0;
    private int mMaxHeroCount    = 0;   // 最大出征武将数量
    /// <summary>
    /// Added after the multipliers in UpdateInfo. Only CommitData gives it a value other than 0.
    /// </summary>
    private int mBaseWeight      = 0;   // 基础负重值
    /// <summary>
    /// A value of 1 makes OnClickQuick sort with ArmyValueComparer1; any other value uses
    /// ArmyValueComparer2.
    /// </summary>
    private int mSelectQuickType = 1;   // 快捷选择类型

    private List<UIBigMapExpeditionRender> mListRender;                 // 已有的列表数据
    private List<BigMapHeroValue>          mListSelectHeroes;           // 已选择武将列表
    private UIBigMapExpeditionSelectHero   mSelectHero = null;          // 选择英雄弹出框
    private BigMapAdditionValue            mAddition;                   // 各种属性
    private TrainingModel                  mTrainingModel;              // 训练模块
    private BigMapModel                    mModel;                      // 大地图模块
    /// <summary>
    /// Set only when OnClickConfirm starts a purchase, so only a purchase made from this panel
    /// leads on to a march.
    /// </summary>
    private bool                           mIsBuyTimes;                 // 是否购买怪物攻打次数

    /// <summary>
    /// One count label for each EArmySizeBuff value, created in Start and filled in UpdateInfo.
    /// </summary>
    private Dictionary<EArmySizeBuff, UILabel> mListArmySizeBuff;

    protected override void Start() {
        GameObject labels = UnityHelper.GetObject(transform, "Canvas/ArmySizeBuff/Grid");
        mListArmySizeBuff = new Dictionary<EArmySizeBuff, UILabel>();
        // Adds a row for every enum value, named from a language key built from the value's
        // integer, e.g. value 3 reads "bigmap_army_size_name3".
        foreach (EArmySizeBuff buffEnum in Enum.GetValues(typeof(EArmySizeBuff))) {
            GameObject itemPrefab = AssetManager.LoadAtModule("BigMapExpeditionArmySizeItemRender", "BigMap");
            GameObject item = NGUITools.AddChild(labels, itemPrefab);
            UILabel nameLabel = UnityHelper.GetLabel(item, "lbName");
            nameLabel.text = XmlModel.GetLanguage(string.Format("bigmap_army_size_name{0}", (int)buffEnum));

            mListArmySizeBuff.Add(buffEnum, UnityHelper.GetLabel(item, "lbNum"));
        }

		UIButton btnTips = UnityHelper.GetButton (transform, "Canvas/btnTips");
		EventDelegate.Add (btnTips.onClick, delegate() {
			LabelScrollPopup.Show(XmlModel.GetLanguage("bigmap_army_size_tips"), string.Empty, null, true);
		});

        Transform prefab    = transform.Find("Canvas");

        mTitle              = UnityHelper.GetLabel(prefab, "Title/Label");
        mTitle.text = XmlModel.GetLanguage("bigmap_title2");
        mSoldierCount       = UnityHelper.GetLabel(prefab, "Grid/SoldierCount/Label1");
        mSoldierMax         = UnityHelper.GetLabel(prefab, "Grid/SoldierCount/Label2");
        mBagLoad            = UnityHelper.GetObject(prefab, "Grid/BagLoad");
        mBagLoadNum         = UnityHelper.GetLabel(prefab, "Grid/BagLoad/Label1");
        mBagLoadTips        = UnityHelper.GetLabel(prefab, "Grid/BagLoad/Label2");
        mBagLoadTips.text = XmlModel.GetLanguage("bigmap_fuzhongliang");
        mResource           = UnityHelper.GetObject(prefab, "Grid/BagLoad/Resource");
        mResourceIcon       = UnityHelper.GetSprite(mResource, "Icon");
        mResourceNum        = UnityHelper.GetLabel(mResource, "Label");
        mMoveTime           = UnityHelper.GetLabel(prefab, "Grid/MoveTime/Label1");
        mMoveTimeAtt        = UnityHelper.GetLabel(prefab, "Grid/MoveTime/Label2");
        mBtnHeads           = UnityHelper.GetButton(prefab, "Heads");
        // Passing true includes inactive children, so hidden head slots are found too;
        // SetSelectHeroes addresses them by index.
        mHeads              = mBtnHeads.GetComponentsInChildren<UIBigMapHeroHeadRender>(true);
        mQuickTypeSelector  = UnityHelper.GetObject(prefab, "TypeSelector");
        mQuickLabel         = UnityHelper.GetLabel(prefab, "Quick/Label");
        mConfirmLabel       = UnityHelper.GetLabel(prefab, "Confirm/Label");

        mPrompt             = UnityHelper.GetLabel(prefab, "Prompt");
        mPrompt.text        = XmlModel.GetLanguage("bigmap_meiyoushibing");
        mPower              = UnityHelper.GetLabel(prefab, "Power");
        mBtnSelectHero      = UnityHelper.GetButton(prefab, "SelectHero");
        mBtnQuick           = UnityHelper.GetButton(prefab, "Quick");
        mBtnClear           = UnityHelper.GetButton(prefab, "Clear");
        UIButton btnSQ      = UnityHelper.GetButton(prefab, "SelectHero/Quick");
        UIButton btnType    = UnityHelper.GetButton(prefab, "QuickType");
        UIButton btnType1   = UnityHelper.GetButton(mQuickTypeSelector, "Type1");
        UIButton btnType2   = UnityHelper.GetButton(mQuickTypeSelector, "Type2");
        UIButton btnConfirm = UnityHelper.GetButton(prefab, "Confirm");
        UIButton btnClose   = UnityHelper.GetButton(prefab, "btnClose");

        EventDelegate.Add(mBtnSelectHero.onClick, OnClickSelectHero);
        EventDelegate.Add(mBtnHeads.onClick, OnClickSelectHero);
        EventDelegate.Add(btnSQ.onClick, OnClickSelectHeroQuick);
        EventDelegate.Add(mBtnQuick.onClick, OnClickQuick);
        EventDelegate.Add(mBtnClear.onClick, OnClickClear);
        EventDelegate.Add(btnType.onClick, OnClickQuickType);
        EventDelegate.Add(btnType1.onClick, OnClickQuickType1);
        EventDelegate.Add(btnType2.onClick, OnClickQuickType2);
        EventDelegate.Add(btnConfirm.onClick, OnClickConfirm);
        EventDelegate.Add(btnClose.onClick, OnClickClose);

        UIEventListener.Get(mQuickTypeSelector).onClick = OnClickQuickSelector;
        UnityHelper.SetLabelText(prefab, "SelectHero/Label", "bigmap_tips4");
        UnityHelper.SetLabelText(prefab, "SelectHero/Quick/Label", "bigmap_kuaisu");
        UnityHelper.SetLabelText(prefab, "Quick/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(prefab, "Clear/Label", "bigmap_qingchu");
        UnityHelper.SetLabelText(prefab, "TypeSelector/Type1/Label", "bigmap_gaojie");
        UnityHelper.SetLabelText(prefab, "TypeSelector/Type2/Label", "bigmap_fuzhong");

        mModel = ModelManager.GetModel<BigMapModel>();
        // Observers are registered before the requests below are sent, so their replies reach this
        // panel. OnDestroy removes the same handlers.
        mModel.AddObserver("AddAttackQueueSucceed",     OnAttackSucceed);
        mModel.AddObserver("GetAdditionSucceed",        OnGetAdditionSucceed);
        mModel.AddObserver("BuyMonsterTimesSucceed",    OnBuyMonsterTimesSucceed);

        mModel.DoGetGoOutHero();
        mModel.DoGetAddition();

        mTrainingModel = ModelManager.GetModel<TrainingModel>();
        mTrainingModel.AddObserver("ArenaView",         OnGetSoldierSucced);
        // The "ArenaView" reply runs Initialize, which builds the soldier rows, so the rows do not
        // exist until that reply arrives.
        mTrainingModel.OpenArenaView(EArenaType.City);

        base.Start();
    }

    protected override void CommitData() {
        BigMapInfoListValue cell    = mData as BigMapInfoListValue;

        // Shows the base travel time with a 0% bonus. OnGetAdditionSucceed replaces both labels
        // once the tech speed is known.
        int   moveTime              = BigMapHelper.GetMoveTime(cell.x, cell.y, (int)type);
        mMoveTime.text              = TimeHelper.GetStringWithoutHour(moveTime);
        mMoveTimeAtt.text           = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), "0%");
        
        // Support marches hide the whole load block and relabel the confirm button.
        if (type != Type.Support) {
            mBagLoad.SetActive(true);
            // A cell with belong_type 4 shows the resource icon and amount in place of the load
            // tips label.
            mResource.SetActive(cell.belong_type == 4);
            mBagLoadTips.gameObject.SetActive(cell.belong_type != 4);
            mConfirmLabel.text      = XmlModel.GetLanguage("bigmap_chufa");
            
            if (cell.belong_type == 4) {
                XmlResources res    = XmlModel.Get<XmlResources>(cell.resourcesInfo.res_id);
                mResourceIcon.spriteName = "icon_" + res.res_photo;
                mResourceNum.text   = cell.resourcesInfo.res_num.ToString("N0");
            } else if(cell.belong_type == 6) {
                // Fixed base load added to the displayed load for belong_type 6 cells.
                mBaseWeight         = 424800;
            }
        } else {
            mBagLoad.SetActive(false);
            mConfirmLabel.text      = XmlModel.GetLanguage("bigmap_zengyuan");
        }

        UpdateInfo();
    }

    /// <summary>
    /// Recomputes the troop cap from the hero bonus, then redraws counts, the buff rows, the load
    /// and the Quick/Clear buttons. It is called after every change to troops, heroes or additions.
    /// </summary>
    private void UpdateInfo() {
        float techAddition = 0.0f;
        if (mAddition != null) {
            // techBurden is in thousandths, e.g. 150 gives 0.15.
            techAddition = mAddition.techBurden / 1000.0f;
        }

        // The cap is rebuilt on every call, so a new hero selection changes it right away.
        mMaxSoldier             = BigMapHelper.CalculateSoldierNum(mAdditionSoldier);

        mSoldierCount.text      = mCurrentSolider.ToString("N0");
        mSoldierMax.text        = " / " + mMaxSoldier.ToString("N0");

        foreach (EArmySizeBuff buffEnum in Enum.GetValues(typeof(EArmySizeBuff))) {
            if (mListArmySizeBuff.ContainsKey(buffEnum)) {
                // Skips a row whose label is null.
                if (mListArmySizeBuff[buffEnum] == null) {
                    continue;
                }
                switch (buffEnum) {
                case EArmySizeBuff.UserLevel:
                    mListArmySizeBuff[buffEnum].text = "+" + BigMapHelper.ArmySizeUserLevelBuff.ToString("N0");
                    break;
                case EArmySizeBuff.Office:
                    mListArmySizeBuff[buffEnum].text = "+" + BigMapHelper.ArmySizeOfficeBuff.ToString("N0");
                    break;
                case EArmySizeBuff.HeroQuality:
                    mListArmySizeBuff[buffEnum].text = "+" + mAdditionSoldier.ToString("N0");
                    break;
                case EArmySizeBuff.Technology:
                    mListArmySizeBuff[buffEnum].text = "+" + BigMapHelper.ArmySizeTechBuff.ToString("N0");
                    break;
                case EArmySizeBuff.Buff:
                    float buffPrecent = ModelManager.GetModel<BigMapModel>().GetSoliderBuff();
                    // The buff is a fraction shown as a percent, e.g. 0.25 shows "+25%".
                    mListArmySizeBuff[buffEnum].text = "+" + buffPrecent * 100.0f + "%";
                    break;
                default:
                    break;
                }
            }
        }

        // Example: a troop weight of 1000, mAdditionWeight 20 and techAddition 0.15 give 1000 ×
        // 1.35 = 1350, plus mBaseWeight.
        mBagLoadNum.text        = (mCurrentWeight * (1.0f + mAdditionWeight / 100.0f + techAddition) + mBaseWeight).ToString("N0");

        // Quick shows only while no troops are chosen, and Clear only once some are.
        mBtnQuick.gameObject.SetActive(mCurrentSolider == 0);
        mBtnClear.gameObject.SetActive(mCurrentSolider > 0);
    }

    private void OnDestroy() {
        // The observers were added in Start, so they are removed only if Start ran.
        if (mIsStart) {
            mModel.RemoveObserver("AddAttackQueueSucceed",      OnAttackSucceed);
            mModel.RemoveObserver("GetAdditionSucceed",         OnGetAdditionSucceed);
            mModel.RemoveObserver("BuyMonsterTimesSucceed",     OnBuyMonsterTimesSucceed);
            mTrainingModel.RemoveObserver("ArenaView",          OnGetSoldierSucced);
        }
    }

    /// <summary>
    /// 初始化士兵列表
    /// </summary>
    private void Initialize() {
        // The render pool survives repeated calls and only grows. Each call resets every count and
        // rebinds the rows to the current army.
        if (mListRender == null) {
            mListRender = new List<UIBigMapExpeditionRender>();
        }
        // Starts a new, empty hero list each time the soldier data arrives.
        mListSelectHeroes = new List<BigMapHeroValue>();

        UIGrid grid             = UnityHelper.Get<UIGrid>(transform, "Canvas/ScrollView/Grid");

        GameObject prefab       = AssetManager.LoadAtModule("BigMapExpeditionRender", "BigMap");

        ArenaOpenSoldierValue army        = GlobalModel.GetInstance().ArmyValue;
        List<ArenaSoldierValue>     listSoldier = new List<ArenaSoldierValue>();

        for (int i = 0; i < army.soldierList.Length; ++i) {
            // Soldier types with no troops get no row.
            if (army.soldierList[i].num > 0) {
                listSoldier.Add(army.soldierList[i]);
            }
        }

        // Creates renders only for types beyond the current pool size.
        for (int i = mListRender.Count; i < listSoldier.Count; ++i) {
            GameObject obj                  = NGUITools.AddChild(grid.gameObject, prefab);
            UIBigMapExpeditionRender render = obj.GetComponent<UIBigMapExpeditionRender>();
            render.eventHandler             = OnChangeSoldier;

            mListRender.Add(render);
        }

        for (int i = 0; i < mListRender.Count; ++i) {
            // Zeroes each count before rebinding, and hides renders beyond the current soldier
            // list.
            mListRender[i].Value = 0;
            mListRender[i].gameObject.SetActive(i < listSoldier.Count);

            if (i < listSoldier.Count) {
                mListRender[i].Data             = listSoldier[i];
            }
        }

        grid.repositionNow      = mListRender.Count > 0;
        // The prompt shows only while the pool holds no renders.
        mPrompt.gameObject.SetActive(mListRender.Count == 0);

        mMaxHeroCount           = BigMapHelper.MaxExpeditionHeroCount;

        // There are five head slots, named "Head (0)" to "Head (4)". With mMaxHeroCount 3, slots
        // 0–2 show Add and slots 3–4 show Lock.
        for (int i = 0; i < 5; ++i) {
            GameObject Lock     = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Lock");
            GameObject Add      = UnityHelper.GetObject(mBtnHeads, "Head (" + i + ")/Add");

            Lock.SetActive(i >= mMaxHeroCount);
            Add.SetActive(i < mMaxHeroCount);
        }
    }

    /// <summary>
    /// 设置选择武将列表
    /// </summary>
    /// <param name="list"></param>
    private void SetSelectHeroes(List<BigMapHeroValue> list) {
        // Keeps its own copy, so later changes to the caller's list do not change the selection
        // held here.
        mListSelectHeroes       = list != null ? new List<BigMapHeroValue>(list) : new List<BigMapHeroValue>();

        // A null or empty selection resets both hero bonuses and the power display, and shows the
        // select button in place of the heads.
        if (list == null || list.Count == 0) {
            mBtnSelectHero.gameObject.SetActive(true);
            mBtnHeads.gameObject.SetActive(false);
            mAdditionSoldier    = 0;
            mAdditionWeight     = 0;
            mPower.text         = 0.ToString();
            UpdateInfo();
            
            return;
        }



        int power               = 0;

        mBtnSelectHero.gameObject.SetActive(false);
        mBtnHeads.gameObject.SetActive(true);

        int i;
        // Fills the heads in list order, hides unused slots and sums each hero's power.
        for (i = 0; i < mHeads.Length; ++i) {
            if (i < list.Count) {
                mHeads[i].gameObject.SetActive(true);
                mHeads[i].Data          = list[i].hero;
                power += list[i].power;
            } else {
                mHeads[i].gameObject.SetActive(false);
            }
        }

        mPower.text             = power.ToString();

        List<BigMapHeroAdditionValue> listAdd = BigMapHelper.CalculateHeroAddition(list);

       
        // Only the addition entry with id 1009 sets the carry bonus; if several match, the last
        // one wins.
        for (i = 0; i < listAdd.Count; ++i) {
            //  负重加成
            if (listAdd[i].id == 1009) {
                mAdditionWeight     = listAdd[i].value;
            }
        }

        // int.Parse throws if the third comma-separated value is missing or not a number.
        string[] config         = XmlModel.GetLanguage("bigmap_expedition_config").Split(new char[] { ',' });
        int soldier             = int.Parse(config[2]);

        mAdditionSoldier        = 0;

        for (i = 0; i < list.Count; ++i) {
            // Example: with a config value of 100 and heroes of quality 3 and 4, the bonus is 700
            // troops.
            mAdditionSoldier    += list[i].hero.quality_id * soldier;
        }

        UpdateInfo();
    }

    private void OnGetSoldierSucced(object data) {
        Initialize();
    }

    private void OnGetAdditionSucceed(object data) {
        // A null reply, or one of another type, is ignored and leaves the shown times unchanged.
        mAddition               = data as BigMapAdditionValue;
        if (mAddition == null) {
            return;
        }

        BigMapInfoListValue cell    = mData as BigMapInfoListValue;

        // techSpeed is in thousandths and divides the base time, e.g. 600 s with techSpeed 200
        // gives 600 / 1.2 = 500 s.
        float moveTime              = BigMapHelper.GetMoveTime(cell.x, cell.y, (int)type) / (1.0f + mAddition.techSpeed / 1000.0f);
        mMoveTime.text              = TimeHelper.GetStringWithoutHour((int)moveTime);
        // The shown percentage is techSpeed / 10, e.g. 200 shows "20%".
        mMoveTimeAtt.text           = string.Format(XmlModel.GetLanguage("bigmap_jiacheng"), mAddition.techSpeed / 10 + "%");
        UpdateInfo();
    }

    private void OnBuyMonsterTimesSucceed(object data) {
        // Acts only on a purchase started from this panel. The flag is cleared before marching so
        // that one purchase sends one march.
        if (mIsBuyTimes) {
            mIsBuyTimes         = false;
            DoExpedtion();
        }
    }

    /// <summary>
    /// A successful queue closes the panel.
    /// </summary>
    private void OnAttackSucceed(object data) {
        OnClickClose();
    }

    //  更改出征士兵数量
    private void OnChangeSoldier(string type, object data) {
        // Sums the counts and weights of every other row, then clamps this row to the room left.
        // Example: with a cap of 1000, 700 troops on other rows and a request of 500, the room is
        // 300, so the row is set back to 300.
        UIBigMapExpeditionRender render = data as UIBigMapExpeditionRender;
        mCurrentSolider                 = 0;
        mCurrentWeight                  = 0;

        int value       = render.Value;

        for (int i = 0; i < mListRender.Count; ++i) {
            if (mListRender[i] != render && mListRender[i].Value > 0) {
                mCurrentSolider         += mListRender[i].Value;
                mCurrentWeight          += mListRender[i].Value * mListRender[i].Weight;
            }
        }

        int restSoldier               = mMaxSoldier - mCurrentSolider;

        if (value > restSoldier) {
            // Mathf.Max keeps the value at 0 when the room is negative, which happens when other
            // rows already exceed the current cap.
            value                     = Mathf.Max(0, restSoldier);
            render.Value              = value;
        }

        mCurrentSolider += value;
        mCurrentWeight += value * render.Weight;

        UpdateInfo();
    }

    /// <summary>
    /// 添加武将
    /// </summary>
    private void OnClickSelectHero() {
        // The popup is created once and reused. Each time it opens it receives the current
        // selection, and it reports back through OnSelectHero.
        if (mSelectHero == null) {
            GameObject prefab   = AssetManager.LoadAtModule("BigMapExpeditionSelectHero", "BigMap");
            GameObject obj      = NGUITools.AddChild(gameObject, prefab);
            mSelectHero         = obj.GetComponent<UIBigMapExpeditionSelectHero>();
            mSelectHero.onTrigger       = OnSelectHero;
        }

        mSelectHero.SetSelectHeroes(mListSelectHeroes);
        mSelectHero.gameObject.SetActive(true);
    }

    /// <summary>
    /// 选择武将回调
    /// </summary>
    private void OnSelectHero(string type, object data) {
        // A payload that is not a hero list arrives as null, which SetSelectHeroes treats as an
        // empty selection.
        SetSelectHeroes(data as List<BigMapHeroValue>);
    }
    
    /// <summary>
    /// 快捷选择武将
    /// </summary>
    private void OnClickSelectHeroQuick() {
        // Takes heroes in collection order, skipping those the model reports as out, marks each
        // one selected in the collection, and stops at mMaxHeroCount.
        List<BigMapHeroValue> list          = new List<BigMapHeroValue>();
        ListCollection collection           = mModel.GetAllHeroes();

        for (int i = 0; i < collection.Count; ++i) {
            BigMapHeroValue hero            = collection[i] as BigMapHeroValue;

            if (mModel.IsGoOutHero(hero.hero.hero_id)) {
                continue;
            }

            hero.isSelected                 = true;
            collection.UpdateItem(hero);
            list.Add(hero);

            if (list.Count >= mMaxHeroCount) {
                break;
            }
        }

        // With no free hero, an alert shows and the current selection stays unchanged.
        if (list.Count == 0) {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips5"), null, 1.5f, 888);
            return;
        }

        SetSelectHeroes(list);
    }

    /// <summary>
    /// 快速选择士兵
    /// </summary>
    private void OnClickQuick() {
        // Zeroes every row, then fills rows in the sorted order until the cap is reached. The
        // totals update through each render's "Change" event, not here.
        if (mListRender == null) {
            return;
        }
        AudioManager.PlayButtonSound();

        ArenaOpenSoldierValue army        = GlobalModel.GetInstance().ArmyValue;
        // Sorts a copy, so the order of the global army list is left unchanged.
        List<ArenaSoldierValue> values    = new List<ArenaSoldierValue>(army.soldierList);

        if (mSelectQuickType == 1) {
            values.Sort(BigMapHelper.ArmyValueComparer1.Instance);
        } else {
            values.Sort(BigMapHelper.ArmyValueComparer2.Instance);
        }


        // Keyed by each render's Data, which Initialize set to these same army entries, so each
        // sorted entry finds its row.
        Dictionary<object, UIBigMapExpeditionRender> dict  = new Dictionary<object, UIBigMapExpeditionRender>();
        for (int i = 0; i < mListRender.Count; ++i) {
            mListRender[i].Value = 0;
            dict.Add(mListRender[i].Data, mListRender[i]); 
        }

        int soldier = 0, currSolider = 0;

        for (int i = 0; i < values.Count; ++i) {
            // Example: with a cap of 1000 and sorted types holding 600 and 800 troops, the rows
            // get 600 and then 400, and the loop stops.
            currSolider         = Mathf.Min((mMaxSoldier - soldier), values[i].num);
            if (currSolider > 0) {
                dict[values[i]].Value = currSolider;
            }
            soldier             += currSolider;

            if (soldier >= mMaxSoldier) {
                break;
            }
        }
    }

    /// <summary>
    /// 清除已选择士兵
    /// </summary>
    private void OnClickClear() {
        // Does nothing when no troops are chosen. Otherwise it zeroes every row, and the totals
        // drop through the render events.
        AudioManager.PlayButtonSound();

        if (mCurrentSolider == 0) {
            return;
        }

        for (int i = 0; i < mListRender.Count; ++i) {
            mListRender[i].Value    = 0;
        }
    }

    /// <summary>
    /// 选择快捷类型
    /// </summary>
    private void OnClickQuickType() {
        // Toggles the type picker, and the picker's own click closes it again.
        AudioManager.PlayButtonSound();
        mQuickTypeSelector.SetActive(!mQuickTypeSelector.activeSelf);
    }

    private void OnClickQuickSelector(GameObject go) {
        AudioManager.PlayButtonSound();

        OnClickQuickType();
    }

    /// <summary>
    /// 选择高杰
    /// </summary>
    private void OnClickQuickType1() {
        // Stores type 1, relabels the Quick button, and toggles the picker closed.
        AudioManager.PlayButtonSound();

        mSelectQuickType    = 1;
        mQuickLabel.text    = XmlModel.GetLanguage("bigmap_gaojie");
        OnClickQuickType();
    }

    /// <summary>
    /// 选择负重
    /// </summary>
    private void OnClickQuickType2() {
        // Stores type 2, relabels the Quick button, and toggles the picker closed.
        AudioManager.PlayButtonSound();

        mSelectQuickType    = 2;
        mQuickLabel.text    = XmlModel.GetLanguage("bigmap_fuzhong");
        OnClickQuickType();
    }

    /// <summary>
    /// Checks the march before sending it. With no troops it shows an alert and stops. Attack and
    /// Resource marches may ask for confirmation first, and Monster marches may offer to buy
    /// attempts. In either case the march is sent only from the dialog callback or the purchase
    /// reply.
    /// </summary>
    private void OnClickConfirm() {
        AudioManager.PlayButtonSound();
        if (mCurrentSolider == 0) {
            LabelAlert.Show(XmlModel.GetLanguage("bigmap_tips6"), null, 1.5f, 888);
            return;
        }

        if (type == Type.Attack || type == Type.Resource) {
            BigMapInfoListValue cell            = mData as BigMapInfoListValue;
            BigMapInfoListValue mainCityCell    = mModel.GetMainCityCell();

            // The confirmation applies only while the main city's protectTime is later than the
            // current ticks.
            if (mainCityCell != null && mainCityCell.userInfo != null && mainCityCell.userInfo.protectTime > TimeHelper.ticks) {
                // Attack always asks, while Resource asks only when the target's resourcesInfo has
                // a userId above 0. Choice 1 in the dialog goes on to march.
                if (type == Type.Attack || (type == Type.Resource && cell.resourcesInfo != null && cell.resourcesInfo.userId > 0)) {
                    Alert.Show(XmlModel.GetLanguage("bigmap_tips13"), XmlModel.GetLanguage("com_tips"), 2, null,
                               delegate(int obj) {
                                   if (obj == 1) {
                                       DoExpedtion();
                                   }
                               }, null, null, false);
                    return;
                }
            }
        } else if (type == Type.Monster) {
            BigMapAtlasMapsBattleMosterValue monsterInfo    = mModel.GetMonsterTimes();
            if (monsterInfo != null) {
                // Example: maxNum 10, curNum 12 and buyCurNum 2 leave 0 attempts, so the buy
                // dialog opens.
                int restTime = monsterInfo.maxNum - monsterInfo.curNum + monsterInfo.buyCurNum;
                if (restTime <= 0) {
                    string[] buyConfig = XmlModel.GetLanguage("bigmap_goumaiguaicanshu").Split(new char[] { ',' });
                    // The price grows with each purchase and is capped by the second config value,
                    // e.g. 20 × (2 + 1) = 60, capped at 100.
                    int gold = Mathf.Min(int.Parse(buyConfig[0]) * (monsterInfo.buyCurNum + 1), int.Parse(buyConfig[1]));
                    Alert.Show(string.Format(XmlModel.GetLanguage("bigmap_guaiwucishuwan"), gold), 
                        XmlModel.GetLanguage("com_tips"), 3, null, delegate(int obj)
                        {
                            if (obj == 1)
                            {
                                mIsBuyTimes     = true;
                                // Buys one attempt, and OnBuyMonsterTimesSucceed sends the march
                                // when the reply arrives.
                                mModel.DoBuyMonsterTimes(1);
                            }
                        }, null, null, false);
                    return;
                }
            }
        }

        DoExpedtion();
    }

    /// <summary>
    /// Builds the request strings from the rows and the hero list, then queues the march on the
    /// current cell.
    /// </summary>
    private void DoExpedtion() {
        string soldier = string.Empty;
        string hero = string.Empty;

        for (int i = 0; i < mListRender.Count; ++i) {
            if (mListRender[i].Value <= 0) {
                continue;
            }

            ArenaSoldierValue value                 = mListRender[i].Data as ArenaSoldierValue;
            XmlSTrain xml                           = XmlModel.Get<XmlSTrain>(value.id);

            if (soldier != string.Empty) {
                soldier += "|";
            }

            // Each row with troops adds "s_type:s_lv:count", joined by "|", e.g.
            // "1:3:500|2:1:200".
            soldier                                 += xml.s_type + ":" + xml.s_lv + ":" + mListRender[i].Value;
        }

        for (int i = 0; i < mListSelectHeroes.Count; ++i) {
            if (hero != string.Empty) {
                hero += ",";
            }
            // Hero ids are joined by commas. With no heroes the string stays empty.
            hero +=  mListSelectHeroes[i].hero.hero_id;
        }

        BigMapInfoListValue cell                    = mData as BigMapInfoListValue;
        mModel.DoAddAttackQueue(cell.x, cell.y, (int)type, soldier, hero);
    }

    /// <summary>
    /// Clears the model's hero list before destroying the panel, and OnDestroy then removes the
    /// observers.
    /// </summary>
    private void OnClickClose() {
        AudioManager.PlayCloseSound();
        mModel.ClearHeroes();
        Destroy(gameObject);
    }

}
