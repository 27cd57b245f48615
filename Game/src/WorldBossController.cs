/*
 * Drives the world boss screen. On start it asks WorldBossModel for the boss state. Each
 * openWorldBoss response replaces mData, clears all three countdown handlers and restarts the ones
 * for the current phase. While the event is closed, a start countdown requests fresh state when it
 * reaches zero; while it is open, an end countdown and an attack cooldown count mData fields down.
 * Attacks, bought attacks, revives and inspires go out as requests to the model or BattleModel,
 * and their notifications come back into these handlers. Auto_attack belongs to this screen and
 * decides whether an expired cooldown starts the next fight by itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldBossController : Controller
{
    //构造方法
    public WorldBossController() { }

    //私有变量
    private WorldBossValue mData;
    private WorldBossModel mModel;
    private BattleModel mBattleModel;
    /// <summary>
    /// Local auto-attack switch: 0 is manual and 1 is auto. It starts at 0 and is changed only by
    /// ChangeAuto. It is separate from mData.Auto_attack, which BuyLive reads instead.
    /// </summary>
    private int Auto_attack;

    private UILabel mLblName;
    private UILabel mLblHP;
    private UIProgressBar mProHP;
    private UIButton mBtn_close;

    //活动没开时的底部
    private GameObject bottomNotAt;
    private UILabel mLblTime;

    //活动开始时的底部
    private GameObject bottomStart;
    private UILabel mLblGoldBtnTitle;
    private UILabel mLblGoldBtnCost;
    private UILabel mLblDiamondBtnTitle;
    private UILabel mLblDiamondBtnCost;
    private UILabel mLblEndTime;
    private UILabel mLblRankTitle;
    private UILabel mLblRank;
    private UILabel mLblHurt;
    private UILabel mLblHurtNum;
    private UILabel mLblAttack;
    private UILabel mLblAttackNum;
    private UILabel mLblAutoBtn;
    private UILabel mLblAttackBtn;
    private UILabel mLblAutoTime;

    private UILabel mLbLV;
    private UILabel mLbRemainTime;
    private Transform mTranRemainTime;

    private UIButton mBtnRule;
    private UIButton mBtnGold;
    private UIButton mBtnDiamond;
    private UIButton mBtnRank;
    private UIButton mBtnAuto;
    private UIButton mBtnAttack;
    private GameObject timeAttack;

    private GameObject mLabelPrefab;
    private Transform showHurtTrans;

    private UIListContent mListRank;
    private UILabel mLblOutRank;
    private UILabel mLblOutName;
    private UILabel mLblOutHurt;

    /// <summary>
    /// Cap on bought attacks. Once buy_proc is 5 or more, buying attacks, gold or diamond inspires
    /// and revives are all refused.
    /// </summary>
    const int MAX_BUY_ATTACK_TIME = 5;
    /// <summary>
    /// Price step for buying an attack: the next purchase costs (buy_proc + 1) times 100, so with
    /// buy_proc 2 it costs 300.
    /// </summary>
    const int BUY_ATTACK_NUM = 100;

    /// <summary>
    /// Revive cost table indexed by mData.Reset_proc. OnClickAttack falls back to the last entry
    /// once Reset_proc runs past the end.
    /// </summary>
    private List<XmlWorldBossRevive> mXmlCostCDList;
    //开始事件
    protected override void Start()
    {
        // Each observer here has a matching RemoveObserver in OnDestroy, so adding a notification
        // here needs a removal there too.
        mModel = ModelManager.GetModel<WorldBossModel>();
        mModel.AddObserver("openWorldBoss", OpenWorldBoss);
        mModel.AddObserver("buyWorldBossLive", BuyLiveSuccess);
        mModel.AddObserver("openWorldBossRank", OpenWorldBossRank);
        mModel.AddObserver("showWorldBossHurt", ShowHurt);
        mModel.AddObserver("resetWorldBossTime", ResetTime);
        mModel.AddObserver("showWorldBossEnd", ShowEndReward);
        mModel.AddObserver("BuyAttackBoss", BuyAttackCallback);

        mBattleModel = ModelManager.GetModel<BattleModel>();
        mBattleModel.AddObserver("Finish", FinishAttack);

        // Placeholder until the first openWorldBoss response arrives, so click handlers that read
        // mData before then get a fresh WorldBossValue rather than null.
        mData = new WorldBossValue();

        mLblName = UnityHelper.GetLabel(transform, "Top/BossName");
        mLblHP = UnityHelper.GetLabel(transform, "Top/BossHpBar/Hp");
        mProHP = UnityHelper.Get<UIProgressBar>(transform, "Top/BossHpBar");
        mBtn_close = UnityHelper.GetButton(transform, "Btn_close");



        mBtnRule = UnityHelper.GetButton(transform, "Top/Btn_rule");

        mLbLV = UnityHelper.GetLabel(transform, "Top/lbLV");
        mLbRemainTime = UnityHelper.GetLabel(transform, "lbRemainTime/time");
        UILabel _lbRemainTime = UnityHelper.GetLabel(transform, "lbRemainTime");
        _lbRemainTime.text = XmlModel.GetLanguage("worldboss_remain");
        // ShowSubTime parents its floating -1 labels under this SubPanel.
        mTranRemainTime = UnityHelper.Get<Transform>(mLbRemainTime, "SubPanel");

        bottomNotAt = UnityHelper.GetObject(transform, "BottomNotAt");
        mLblTime = UnityHelper.GetLabel(transform, "BottomNotAt/Lbl_time");

        bottomStart = UnityHelper.GetObject(transform, "BottomStart");
        mLblGoldBtnTitle = UnityHelper.GetLabel(transform, "BottomStart/Btn_gold/Title");
        mLblGoldBtnCost = UnityHelper.GetLabel(transform, "BottomStart/Btn_gold/Cost");
        mLblDiamondBtnTitle = UnityHelper.GetLabel(transform, "BottomStart/Btn_diamond/Title");
        mLblDiamondBtnCost = UnityHelper.GetLabel(transform, "BottomStart/Btn_diamond/Cost");
        mLblEndTime = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_endTime");
        mLblRank = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_rank");
        mLblRankTitle = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_rankTitle");
        mLblHurt = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_hurt");
        mLblHurtNum = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_hurtNum");
        mLblAttack = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_attack");
        mLblAttackNum = UnityHelper.GetLabel(transform, "BottomStart/Middle/Lbl_attackNum");
        mLblAutoBtn = UnityHelper.GetLabel(transform, "BottomStart/Btn_auto/Label");
        mLblAttackBtn = UnityHelper.GetLabel(transform, "BottomStart/Btn_attack/Label");
        mLblAutoTime = UnityHelper.GetLabel(transform, "BottomStart/Time/Label");

        mBtnGold = UnityHelper.GetButton(transform, "BottomStart/Btn_gold");
        mBtnDiamond = UnityHelper.GetButton(transform, "BottomStart/Btn_diamond");
        mBtnRank = UnityHelper.GetButton(transform, "Btn_rank");
        mBtnAuto = UnityHelper.GetButton(transform, "BottomStart/Btn_auto");
        mBtnAttack = UnityHelper.GetButton(transform, "BottomStart/Btn_attack");
        timeAttack = UnityHelper.GetObject(transform, "BottomStart/Time");

        mLblName.text = XmlModel.GetLanguage("worldboss_bossName");
        mLblGoldBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
        mLblGoldBtnCost.text = "#G# 3000";
        mLblDiamondBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");

        mLblDiamondBtnCost.text = XmlModel.GetLanguage("worldboss_bossInspireDiamond_cost");

        mLblRankTitle.text = XmlModel.GetLanguage("family_bossRank");
        // Language text stores line breaks as a literal backslash-n, which is turned into a real
        // newline here. The same conversion is repeated wherever these keys are shown.
        mLblAutoBtn.text = XmlModel.GetLanguage("family_bossAttackAuto").Replace("\\n", "\n");
        mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
        mLblHurt.text = XmlModel.GetLanguage("family_bossHurt");
        mLblAttack.text = XmlModel.GetLanguage("family_bossAttackAdd");

        EventDelegate.Add(mBtn_close.onClick, OnClickClose);

        EventDelegate.Add(mBtnRule.onClick, OnClickRule);
        EventDelegate.Add(mBtnGold.onClick, OnClickGold);
        EventDelegate.Add(mBtnDiamond.onClick, OnClickDiamond);
        EventDelegate.Add(mBtnRank.onClick, OnClickRank);
        EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);
        EventDelegate.Add(mBtnAttack.onClick, OnClickAttack);

        // One label prefab is shared by the damage numbers, the attacker names and the -1 attack
        // marker.
        mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
        showHurtTrans = UnityHelper.Get<Transform>(transform, "ShowPanel");

        mListRank = UnityHelper.Get<UIListContent>(transform, "Ranking/ListRank/List");
        mListRank.ItemRenderer = AssetManager.LoadAtModule("WorldBossOutRankItemRenderer", "WorldBoss");
        // The side ranking list starts empty, and ChangeRanking refills it from each top-list
        // response.
        mListRank.DataProvider = new ListCollection();

        mLblOutRank = UnityHelper.GetLabel(transform, "Ranking/Top/Rank");
        mLblOutName = UnityHelper.GetLabel(transform, "Ranking/Top/Name");
        mLblOutHurt = UnityHelper.GetLabel(transform, "Ranking/Top/Hurt");

        mLblOutRank.text = XmlModel.GetLanguage("worldboss_outRank");
        mLblOutName.text = XmlModel.GetLanguage("worldboss_outName");
        mLblOutHurt.text = XmlModel.GetLanguage("worldboss_outHurt");

        // The replies to these two requests arrive through the observers registered above and fill
        // in the rest of the screen.
        mModel.RequestOpenWorldBoss();
        mModel.RequestGetTopList();

        mXmlCostCDList = XmlModel.GetAll<XmlWorldBossRevive>();
    }

    //结束
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Start may not have run before destruction, so each unsubscribe is guarded against a null
        // model.
        if (mModel != null)
        {
            mModel.RemoveObserver("openWorldBoss", OpenWorldBoss);
            mModel.RemoveObserver("buyWorldBossLive", BuyLiveSuccess);
            mModel.RemoveObserver("openWorldBossRank", OpenWorldBossRank);
            mModel.RemoveObserver("showWorldBossHurt", ShowHurt);
            mModel.RemoveObserver("resetWorldBossTime", ResetTime);
            mModel.RemoveObserver("showWorldBossEnd", ShowEndReward);
            mModel.RemoveObserver("BuyAttackBoss", BuyAttackCallback);
            // Clearing the flag stops a top-list response that arrives later from opening the rank
            // popup.
            mModel.isClickRank = false;
        }

        if (mBattleModel != null)
        {
            mBattleModel.RemoveObserver("Finish", FinishAttack);
        }

        // All three countdowns are removed so none of them keeps writing to mData or to labels
        // after this screen is gone.
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
    }

    /// <summary>
    /// Handles every openWorldBoss response, including those asked for by the timers, FinishAttack
    /// and BuyLiveSuccess. A payload that is not a WorldBossValue sets mData to null, and nothing
    /// else is updated.
    /// </summary>
    private void OpenWorldBoss(object data)
    {
        mData = data as WorldBossValue;

        if (mData != null)
        {
            // Clearing every timer first means only the handlers for the reported phase stay
            // registered when the phase changes, for example from open to closed.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);

            // Open_flag 1 means the fight is running; any other value shows the waiting layout.
            if (mData.Open_flag == 1)
            {
                bottomNotAt.SetActive(false);
                bottomStart.SetActive(true);

                startEndTime();
                startAttackTime();

                // Self_hurt is read with index 2 as the player's rank and index 1 as the player's
                // damage.
                mLblRank.text = mData.Self_hurt[2].ToString();
                // The damage share is cut down to a whole percent. 2500 of 10000 HP gives 25.0 and
                // shows 2500(25%); 99 of 10000 gives 0.99 and shows 0%.
                float rat = (float)mData.Self_hurt[1] / (float)mData.Max_boss_hp * 100;
                mLblHurtNum.text = mData.Self_hurt[1].ToString() + "(" + ((int)rat).ToString() + "%)";
                mLblAttackNum.text = "+" + mData.Ht_add.ToString() + "%";

                // The rank button moves to fit the open layout; the else branch moves it to the
                // position for the closed layout.
                mBtnRank.transform.localPosition = new Vector3(224f, -246f);
            }
            else
            {
                bottomNotAt.SetActive(true);
                bottomStart.SetActive(false);
                // Two extra seconds are added, so the reopen request in UpdateStartTimer fires two
                // ticks after the reported time runs out.
                mData.Left_time += 2;
                startStartTime();
                // Auto mode is switched off while the event is closed; ChangeAuto also restarts
                // the attack timer.
                if (Auto_attack == 1)
                {
                    ChangeAuto();
                }
                mBtnRank.transform.localPosition = new Vector3(192f, -230f);
            }


            mLbLV.text = string.Format(XmlModel.GetLanguage("generalsHeroLevel"), mData.Level);
            // The remaining attack count never goes below zero: max_attack 10 with attack 12 shows
            // 0.
            int attackNum = mData.max_attack - mData.attack <= 0 ? 0 : mData.max_attack - mData.attack;
            mLbRemainTime.text = attackNum.ToString();

            mProHP.value = (float)mData.Boss_hp / (float)mData.Max_boss_hp;
            mLblHP.text = mData.Boss_hp.ToString() + "/" + mData.Max_boss_hp.ToString();
        }
    }

    /// <summary>
    /// The handler is removed before it is added, so calling this again replaces the existing
    /// registration instead of adding a second one.
    /// </summary>
    private void startStartTime()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateStartTimer, 1.0f, -1);
    }

    /// <summary>
    /// Counts mData.Left_time down by one per call while the event is closed. At zero it requests
    /// the boss state again. The OpenWorldBoss that follows clears the timers and registers new
    /// ones for whichever phase the server reports.
    /// </summary>
    private void UpdateStartTimer()
    {
        if (mData.Left_time > 0)
        {
            mData.Left_time--;
            mLblTime.text = TimeHelper.GetString(mData.Left_time);
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mModel.RequestOpenWorldBoss();
        }
    }

    private void startEndTime()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1.0f, -1);
    }

    /// <summary>
    /// Counts the remaining event time down by one per call. While time remains, it enables the
    /// colliders of the attack, auto, gold and diamond buttons on every tick. At zero it stops
    /// itself, disables those colliders so none of these actions can be clicked, turns auto mode
    /// off and requests fresh state.
    /// </summary>
    private void UpdateEndTimer()
    {
        if (mData.Left_time > 0)
        {
            mData.Left_time--;
            mLblEndTime.text = XmlModel.GetLanguage("family_bossEndTime").Replace("\\n", "\n") + TimeHelper.GetString(mData.Left_time);

            mBtnAttack.gameObject.GetComponent<BoxCollider>().enabled = true;
            mBtnAuto.gameObject.GetComponent<BoxCollider>().enabled = true;
            mBtnDiamond.gameObject.GetComponent<BoxCollider>().enabled = true;
            mBtnGold.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            mLblEndTime.text = XmlModel.GetLanguage("family_bossEnd");

            mBtnAttack.gameObject.GetComponent<BoxCollider>().enabled = false;
            mBtnAuto.gameObject.GetComponent<BoxCollider>().enabled = false;
            mBtnDiamond.gameObject.GetComponent<BoxCollider>().enabled = false;
            mBtnGold.gameObject.GetComponent<BoxCollider>().enabled = false;

            if (Auto_attack == 1)
            {
                ChangeAuto();
            }

            mModel.RequestOpenWorldBoss();
        }
    }

    private void startAttackTime()
    {
        UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
        UpdateManager.GetInstance().AddTimerHandler(UpdateAttackTimer, 1.0f, -1);
    }

    /// <summary>
    /// Attack cooldown tick. While Cold_time is positive, it lowers it by one and shows the
    /// countdown. At zero it removes itself. In auto mode it then starts the next action: it buys
    /// an attack when attack has reached max_attack, and otherwise sends a fight request. The
    /// fight's Finish notification leads to FinishAttack, a new openWorldBoss response and a
    /// restarted cooldown, and that chain is what keeps auto mode looping.
    /// </summary>
    private void UpdateAttackTimer()
    {
        if (mData.Cold_time <= 0)
        {
            if (Auto_attack == 1)
            {
                if (mData.attack >= mData.max_attack)
                {
                    CheckDiamondAttack();
                }
                else
                {
                    mBattleModel.RequestBattleFight("worldboss", null, true, false, true);
                }
            }
            else
            {
                timeAttack.SetActive(false);
            }
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
            // Puts back the plain attack label that the cooldown branch replaces.
            mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
        }
        else
        {
            mData.Cold_time--;
            timeAttack.SetActive(true);
            mLblAutoTime.text = TimeHelper.GetStringWithoutHour(mData.Cold_time);
            mLblAttackBtn.text = XmlModel.GetLanguage("family_bossAttack").Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// Reply to a revive purchase. In manual mode the cooldown is set to zero and OpenWorldBoss is
    /// run again on the current mData to redraw the screen and restart the timers; the attack timer
    /// then finds Cold_time at zero on its first tick. In auto mode it goes straight on to buying
    /// an attack or fighting, the same way UpdateAttackTimer does.
    /// </summary>
    private void BuyLiveSuccess(object data)
    {
        if (Auto_attack == 0)
        {
            mData.Cold_time = 0;
            OpenWorldBoss(mData);
        }
        else if (Auto_attack == 1)
        {
            if (mData.attack >= mData.max_attack)
            {
                CheckDiamondAttack();
            }
            else
            {
                mBattleModel.RequestBattleFight("worldboss", null, true, false, true);
            }
        }
    }

    /// <summary>
    /// Serves both the automatic list refresh and the rank button. The popup opens only when
    /// OnClickRank has set isClickRank, and the flag is then cleared so a later response does not
    /// open it again. The side list is refreshed in both cases.
    /// </summary>
    private void OpenWorldBossRank(object data)
    {
        FamilyBossTopListValue mDataTop = data as FamilyBossTopListValue;

        if (mModel.isClickRank)
        {
            WorldBossRankPopup.Show(mDataTop, mData);
            mModel.isClickRank = false;
        }

        ChangeRanking(mDataTop);
    }

    /// <summary>
    /// Keeps at most the first five entries: 8 entries give five rows and 3 give three. A null or
    /// empty payload leaves the list empty, because it is cleared first.
    /// </summary>
    private void ChangeRanking(FamilyBossTopListValue data)
    {
        mListRank.DataProvider.Clear();

        if (data != null && data.listVO != null && data.listVO.Length > 0)
        {
            if (data.listVO.Length > 5)
            {
                for (int i = 0; i < 5; i++)
                {
                    mListRank.DataProvider.Add(data.listVO[i]);
                }
            }
            else
            {
                for (int i = 0; i < data.listVO.Length; i++)
                {
                    mListRank.DataProvider.Add(data.listVO[i]);
                }
            }
        }
    }

    /// <summary>
    /// Handles each damage broadcast. When the attacker's nickname matches the current user's and
    /// attacks remain, the local attack count goes up by one without waiting for the server, and a
    /// -1 marker plays. The HP bar shows the reported Hp, or zero when Status is 0. Two labels, the
    /// damage and the nickname, appear at the same random point, with the name 38 units below.
    /// </summary>
    private void ShowHurt(object data)
    {
        BossBloodValue mDataBlood = data as BossBloodValue;


        if (GlobalModel.GetUser().nickname == mDataBlood.NickName && mData.attack < mData.max_attack)
        {
            mData.attack++;

            int attackNum = mData.max_attack - mData.attack <= 0 ? 0 : mData.max_attack - mData.attack;
            mLbRemainTime.text = attackNum.ToString();
            ShowSubTime();
        }

        if (mDataBlood.Status == 0)
        {
            mProHP.value = 0;
            mLblHP.text = "0/" + mData.Max_boss_hp.ToString();
        }
        else
        {
            mProHP.value = (float)mDataBlood.Hp / (float)mData.Max_boss_hp;
            mLblHP.text = mDataBlood.Hp.ToString() + "/" + mData.Max_boss_hp.ToString();
        }

        // The random point lies within -200 to 200 horizontally and -135 to 135 vertically,
        // relative to showHurtTrans.
        int x = NGUITools.RandomRange(-200, 200);
        int y = NGUITools.RandomRange(-135, 135);

        GameObject attackHurt = UnityEngine.Object.Instantiate(mLabelPrefab) as GameObject;
        attackHurt.transform.parent = showHurtTrans;
        attackHurt.transform.localScale = Vector3.one;
        attackHurt.transform.localPosition = new Vector3(x, y);

        string mValue = "-" + mDataBlood.Kill_hp.ToString();
        UIBattleLabel tmpUIBattleLabel = attackHurt.GetComponent<UIBattleLabel>();
        tmpUIBattleLabel.label.color = new Color(1, 0, 0);
        tmpUIBattleLabel.label.text = mValue;
        tmpUIBattleLabel.StartTween(1f, 1f);

        GameObject attackName = UnityEngine.Object.Instantiate(mLabelPrefab) as GameObject;
        attackName.transform.parent = showHurtTrans;
        attackName.transform.localScale = Vector3.one;
        attackName.transform.localPosition = new Vector3(x, y - 38);

        UIBattleLabel tmpUIBattleLabel1 = attackName.GetComponent<UIBattleLabel>();
        tmpUIBattleLabel1.label.color = new Color(1, 0, 0);
        tmpUIBattleLabel1.label.text = mDataBlood.NickName;
        tmpUIBattleLabel1.StartTweenNor(1f);

    }

    /// <summary>
    /// Spawns a red -1 at the remaining-attacks counter to mark that one attack was used.
    /// </summary>
    private void ShowSubTime()
    {
        GameObject heroKill = UnityEngine.Object.Instantiate(mLabelPrefab) as GameObject;
        heroKill.transform.parent = mTranRemainTime;
        heroKill.transform.localScale = Vector3.one;
        heroKill.transform.localPosition = Vector3.zero;

        UIBattleLabel tmpUIBattleLabel = heroKill.GetComponent<UIBattleLabel>();
        tmpUIBattleLabel.label.color = ColorConfig.Red;
        tmpUIBattleLabel.label.text = "-1";
        tmpUIBattleLabel.StartTween(0.8f, 1f);
    }

    /// <summary>
    /// The new cooldown arrives as a value whose ToString must be an integer, or Int32.Parse throws
    /// a FormatException. The attack timer is restarted so the new value takes effect at once.
    /// </summary>
    private void ResetTime(object data)
    {
        mData.Cold_time = Int32.Parse(data.ToString());
        startAttackTime();
    }

    /// <summary>
    /// Picks one of three end popups. The activity-end popup wins whenever the model holds
    /// ActivityEndData; otherwise the reward popup is shown when Reward is set, and
    /// WorldBossEndOtherPopup is shown when it is not.
    /// </summary>
    private void ShowEndReward(object data)
    {
        BossEndRewardValue rewardData = data as BossEndRewardValue;

        if (mModel.ActivityEndData != null)
        {
            WorldBossActivityEndPopup.Show(rewardData, null, gameObject.transform);
        }
        else
        if (rewardData.Reward != null)
        {
            WorldBossEndPopup.Show(rewardData, null, gameObject.transform);
        }
        else
        {
            WorldBossEndOtherPopup.Show(rewardData, null, gameObject.transform);
        }
    }

    /// <summary>
    /// After a battle, ModuleManager.UIPanel is deactivated and fresh state is requested. Its
    /// OpenWorldBoss response restarts the cooldown and, in auto mode, leads to the next attack.
    /// </summary>
    private void FinishAttack(object data)
    {
        ModuleManager.UIPanel.SetActive(false);
        mModel.RequestOpenWorldBoss();
    }

    //关闭按钮
    private void OnClickClose()
    {
        AudioManager.PlayButtonSound();
        ModuleManager.Hide();
    }

    //规则按钮
    private void OnClickRule()
    {
        AudioManager.PlayButtonSound();
        WorldBossRulePopup.Show(1);
    }

    //金币鼓舞按钮
    private void OnClickGold()
    {
        AudioManager.PlayButtonSound();
        // Gold inspiring is also refused once buy_proc reaches MAX_BUY_ATTACK_TIME.
        if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
        {
            LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));
        }
        else
        {
            Inspire();
        }
    }

    //钻石鼓舞按钮
    private void OnClickDiamond()
    {
        AudioManager.PlayButtonSound();
        if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
        {
            LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));

        }
        else
        {
            Inspire(2);
        }
    }

    /// <summary>
    /// Type 1 sends a gold inspire request at once. Any other type is a diamond inspire. If the
    /// user's gold is at least 5, a confirm alert hands its choice to InspireByDiamond. Otherwise
    /// an alert offers to hide this module and open Pay.
    /// </summary>
    private void Inspire(int type = 1)
    {
        if (type == 1)
        {
            InspireByGold(1);
        }
        else
        {
            if (GlobalModel.GetUser().gold >= 5)
            {
                Alert.Show(
                    XmlModel.GetLanguage("worldboss_bossInspireDiamond"),
                    string.Empty,
                    3,
                    null,
                    InspireByDiamond
                );
            }
            else
            {
                Alert tmpAlert = Alert.Show(
                    XmlModel.GetLanguage("under_payTip"),
                    null,
                    2,
                    null,
                            (Detail) => {
                        // Detail 1 is the confirm choice; any other answer does nothing.
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                        }
                    }
                );
                tmpAlert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }

    private void InspireByGold(int args)
    {
        if (args == 1)
        {
            mModel.RequestInspireWorldBoss(1);
        }
    }

    /// <summary>
    /// Used as the Alert callback, so only a choice of 1 sends the diamond inspire as type 2.
    /// </summary>
    private void InspireByDiamond(int args)
    {
        if (args == 1)
        {
            mModel.RequestInspireWorldBoss(2);
        }
    }

    //点击Rank按钮
    private void OnClickRank()
    {
        AudioManager.PlayButtonSound();
        // Marks the coming top-list response as asked for by the user, so OpenWorldBossRank shows
        // the popup.
        mModel.isClickRank = true;
        mModel.RequestGetTopList();
    }
    //点击自动攻击按钮
    private void OnClickAuto()
    {
        AudioManager.PlayButtonSound();
        ChangeAuto();
    }

    //点击出刀按钮
    private void OnClickAttack()
    {
        AudioManager.PlayButtonSound();
        // When the cooldown is over, the player attacks, or first buys an attack if attack has
        // reached max_attack; manual and auto pass a different fourth argument to
        // RequestBattleFight. While the cooldown is running, the button offers a revive priced
        // from mXmlCostCDList.
        if (mData.Cold_time <= 0)
        {
            if (mData.attack >= mData.max_attack)
            {
                CheckDiamondAttack();
            }
            else if (Auto_attack == 0)
            {
                mBattleModel.RequestBattleFight("worldboss", null, true, true, true);
            }
            else
            {
                mBattleModel.RequestBattleFight("worldboss", null, true, false, true);
            }
        }
        else if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
        {
            LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));
        }
        else
        {
            // The revive price comes from the entry at Reset_proc, clamped to the last entry. With
            // 3 entries, Reset_proc 1 uses index 1 and Reset_proc 5 uses index 2.
            if (mData.Reset_proc >= mXmlCostCDList.Count)
            {
                CheckIfDiamond(mXmlCostCDList[mXmlCostCDList.Count - 1].gem_cost);
            }
            else
            {
                CheckIfDiamond(mXmlCostCDList[mData.Reset_proc].gem_cost);
            }
        }
    }

    /// <summary>
    /// Buys one extra attack. The price grows with each purchase: buy_proc 0 costs 100 and buy_proc
    /// 4 costs 500. With isGoldWorldBossBuyAttack on, a GoldAlert asks first; otherwise the
    /// purchase goes ahead at once. In both paths buy_proc is raised before the user's gold is
    /// checked, and a short balance opens Pay instead of sending RequestBuyAttackTime.
    /// </summary>
    private void CheckDiamondAttack()
    {
        // The price is fixed when the alert is shown, because the confirm lambda captures this
        // local.
        int useDiamond = (mData.buy_proc + 1) * BUY_ATTACK_NUM;
        if (SettingConfig.isGoldWorldBossBuyAttack)
        {
            if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));
            }
            else
            {
                GoldAlert.Show(
                    SettingConfig.isGoldWorldBossBuyAttack,
                    string.Format(XmlModel.GetLanguage("worldboss_buyattack"), useDiamond),
                    XmlModel.GetLanguage("com_tips"),
                    3,
                    null,
                    (args) => {
                        if (args == 1)
                        {
                            mData.buy_proc++;
                            if (mData.buy_proc <= MAX_BUY_ATTACK_TIME)
                            {
                                if (GlobalModel.GetUser().gold >= useDiamond)
                                {
                                    mModel.RequestBuyAttackTime();
                                }
                                else
                                {
                                    ModuleManager.Show("Pay", false);
                                }
                            }
                            else
                            {
                                LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));
                            }
                            
                        }
                    }
                );
            }
        }
        else
        {
            if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
            {
                LabelAlert.Show(XmlModel.GetLanguage("worldboss_buyattackfalse"));
            }
            else
            {
                mData.buy_proc++;
                if (mData.buy_proc <= MAX_BUY_ATTACK_TIME)
                {
                    if (GlobalModel.GetUser().gold >= useDiamond)
                    {
                        mModel.RequestBuyAttackTime();
                    }
                    else
                    {
                        ModuleManager.Show("Pay", false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A successful attack purchase goes straight into a fight. The fourth argument is true in
    /// manual mode and false in auto mode, as in OnClickAttack.
    /// </summary>
    private void BuyAttackCallback(object data)
    {
        if (Auto_attack == 0)
        {
            mBattleModel.RequestBattleFight("worldboss", null, true, true, true);
        }
        else
        {
            mBattleModel.RequestBattleFight("worldboss", null, true, false, true);
        }
    }

    /// <summary>
    /// The gold parameter is the revive price taken from mXmlCostCDList. Nothing happens once
    /// buy_proc is at the cap. With isGoldWorldBossReverse on, a GoldAlert asks first; after
    /// confirming, or directly when the setting is off, a balance of at least the price calls
    /// BuyLive(1), and a smaller one shows the Pay prompt.
    /// </summary>
    private void CheckIfDiamond(int gold)
    {
        if (mData.buy_proc >= MAX_BUY_ATTACK_TIME)
        {
            return;
        }
        if (SettingConfig.isGoldWorldBossReverse)
        {
            GoldAlert.Show(
                SettingConfig.isGoldWorldBossReverse,
                string.Format(XmlModel.GetLanguage("family_bossBuyLive"), gold),
                string.Empty,
                3,
                null,
                (args) => {
                    if (args == 1)
                    {
                        if (GlobalModel.GetUser().gold >= gold)
                        {
                            BuyLive(1);
                        }
                        else
                        {
                            Alert tmpAlert = Alert.Show(
                                XmlModel.GetLanguage("under_payTip"),
                                null,
                                2,
                                null,
                                (Detail) => {
                                    if (Detail == 1)
                                    {
                                        ModuleManager.Hide();
                                        ModuleManager.Show("Pay", false);
                                    }
                                }
                            );
                            tmpAlert.LabelYes = XmlModel.GetLanguage("under_pay");
                        }
                    }
                }
            );
        }
        else
        {
            if (GlobalModel.GetUser().gold >= gold)
            {
                BuyLive(1);
            }
            else
            {
                Alert tmpAlert = Alert.Show(
                    XmlModel.GetLanguage("under_payTip"),
                    null,
                    2,
                    null,
                    (Detail) => {
                        if (Detail == 1)
                        {
                            ModuleManager.Hide();
                            ModuleManager.Show("Pay", false);
                        }
                    }
                );
                tmpAlert.LabelYes = XmlModel.GetLanguage("under_pay");
            }
        }
    }

    /// <summary>
    /// Reads mData.Auto_attack from the server state, not this controller's Auto_attack field. If
    /// the cooldown has already ended, the fight is requested directly; otherwise RequestDecreLive
    /// is sent.
    /// </summary>
    private void BuyLive(int args)
    {
        if (args == 1)
        {
            if (mData.Auto_attack == 1)
            {
                if (mData.Cold_time <= 0)
                {
                    mBattleModel.RequestBattleFight("worldboss", null, false, true, true);
                }
                else
                {
                    mModel.RequestDecreLive();
                }
            }
            else
            {
                if (mData.Cold_time <= 0)
                {
                    mBattleModel.RequestBattleFight("worldboss", null, true, true, true);
                }
                else
                {
                    mModel.RequestDecreLive();
                }
            }
        }
    }

    //切换自动战斗
    private void ChangeAuto()
    {
        // Only the values 0 and 1 are toggled. Restarting the attack timer afterwards means that,
        // once auto is on, a cooldown that has already ended starts a fight on the next tick.
        if (Auto_attack == 0)
        {
            Auto_attack = 1;
            mLblAutoBtn.text = XmlModel.GetLanguage("family_bossCancelAttackAuto").Replace("\\n", "\n");
        }
        else if (Auto_attack == 1)
        {
            Auto_attack = 0;
            mLblAutoBtn.text = XmlModel.GetLanguage("family_bossAttackAuto").Replace("\\n", "\n");
        }
        startAttackTime();
    }
}
