/*
 * Drives the world-boss screen. Start resolves the NGUI widgets, subscribes to WorldBossModel and
 * BattleModel notifications, and asks the model for the boss state and the top list. Each state
 * reply lands in OpenWorldBoss, which stops all three countdowns and restarts the ones for the
 * reported phase: an opening countdown, or an end countdown plus an attack cooldown. The
 * countdowns decrement fields of the shared mData in place and request fresh state when they reach
 * zero. The battle Finish notification also requests fresh state, which closes the auto-attack
 * loop of cooldown, fight, finish and reload.
 */
using UnityEngine;
using System;

namespace SLGLibrary
{
    class LWorldBossController : LSharpBehaviour
    {
        /// <summary>
        /// Latest boss state. It starts as an empty WorldBossValue and is replaced on each
        /// openWorldBoss reply. The timers count its Left_time and Cold_time down in place, so
        /// those fields always hold the seconds currently shown.
        /// </summary>
        private WorldBossValue mData;

        private WorldBossModel mModel;

        private BattleModel mBattleModel;

        /// <summary>
        /// Local auto-attack switch, 0 for off and 1 for on, changed only by ChangeAuto. It decides
        /// whether an expired cooldown starts a fight by itself. It is switched back off when the
        /// event is not open or its end countdown runs out.
        /// </summary>
        private int Auto_attack;


        private UILabel mLblName;
        private UILabel mLblHP;
        private UIProgressBar mProHP;
        private UIButton mBtn_close;

        private GameObject bottomNotAt;
        private UILabel mLblTime;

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

        private UIButton mBtnRule;
        private UIButton mBtnGold;
        private UIButton mBtnDiamond;
        private UIButton mBtnRank;
        private UIButton mBtnAuto;
        private UIButton mBtnAttack;

        /// <summary>
        /// Cooldown display under BottomStart. It is shown while Cold_time counts down and hidden
        /// when the cooldown expires with auto-attack off.
        /// </summary>
        private GameObject timeAttack;


        private GameObject mLabelPrefab;
        private Transform showHurtTrans;


        /// <summary>
        ///ranking
        /// </summary>
        private UIListContent mListRank;
        private UILabel mLblOutRank;
        private UILabel mLblOutName;
        private UILabel mLblOutHurt;

        protected override void InitLSharp(object data)
        {
            base.InitLSharp(data);
        }


        protected override void Start()
        {
            // Observers are registered before the requests at the end of Start, so the first
            // replies already find their handlers. OnDestroy removes the same seven subscriptions.
            mModel = ModelManager.GetModel<WorldBossModel>();
            mModel.AddObserver("openWorldBoss", OpenWorldBoss);
            mModel.AddObserver("buyWorldBossLive", BuyLiveSuccess);
            mModel.AddObserver("openWorldBossRank", OpenWorldBossRank);
            mModel.AddObserver("showWorldBossHurt", ShowHurt);
            mModel.AddObserver("resetWorldBossTime", ResetTime);
            mModel.AddObserver("showWorldBossEnd", ShowEndReward);

            mBattleModel = ModelManager.GetModel<BattleModel>();
            mBattleModel.AddObserver("Finish", FinishAttack);

            mData = new WorldBossValue();
            mLblName = UnityHelper.GetLabel(transform, "Top/BossName");
            mLblHP = UnityHelper.GetLabel(transform, "Top/BossHpBar/Hp");
            mProHP = UnityHelper.GetObject(transform, "Top/BossHpBar").GetComponent<UIProgressBar>();
            mBtn_close = UnityHelper.GetButton(transform, "Btn_close");
            mBtnRule = UnityHelper.GetButton(transform, "Top/Btn_rule");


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
            // The cost labels are fixed strings set once here; nothing in this class updates them
            // later.
            mLblGoldBtnCost.text = "#G# 2000";
            mLblDiamondBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
            mLblDiamondBtnCost.text = "#D# 10";
            mLblRankTitle.text = XmlModel.GetLanguage("family_bossRank");
            // The language entry can contain a literal backslash-n, which Replace turns into a
            // real newline in the button caption.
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


            mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
            showHurtTrans = UnityHelper.GetObject(transform, "ShowPanel").transform;


            // The inline ranking shows at most five rows, filled by ChangeRanking; the full list
            // goes to WorldBossRankPopup.
            mListRank = UnityHelper.GetObject(transform, "Ranking/ListRank/List").GetComponent<UIListContent>();
            mListRank.ItemRenderer = AssetManager.LoadAtModule("WorldBossOutRankItemRenderer", "WorldBoss");
            mListRank.DataProvider = new ListCollection();

            mLblOutRank = UnityHelper.GetLabel(transform, "Ranking/Top/Rank");
            mLblOutName = UnityHelper.GetLabel(transform, "Ranking/Top/Name");
            mLblOutHurt = UnityHelper.GetLabel(transform, "Ranking/Top/Hurt");
            mLblOutRank.text = XmlModel.GetLanguage("worldboss_outRank");
            mLblOutName.text = XmlModel.GetLanguage("worldboss_outName");
            mLblOutHurt.text = XmlModel.GetLanguage("worldboss_outHurt");



            // The top list is requested without setting isClickRank, so its reply only fills the
            // inline ranking and opens no popup.
            mModel.RequestOpenWorldBoss();
            mModel.RequestGetTopList();
        }


        protected override void OnDestroy()
        {
            // Observers and all three timer handlers are detached. isClickRank is reset so a rank
            // request still pending from this screen cannot open the popup later.
            base.OnDestroy();
            if (mModel != null)
            {
                mModel.RemoveObserver("openWorldBoss", OpenWorldBoss);
                mModel.RemoveObserver("buyWorldBossLive", BuyLiveSuccess);
                mModel.RemoveObserver("openWorldBossRank", OpenWorldBossRank);
                mModel.RemoveObserver("showWorldBossHurt", ShowHurt);
                mModel.RemoveObserver("resetWorldBossTime", ResetTime);
                mModel.RemoveObserver("showWorldBossEnd", ShowEndReward);
            }

            if (mBattleModel != null)
            {
                mBattleModel.RemoveObserver("Finish", FinishAttack);
            }

            UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);

            mModel.isClickRank = false;
        }

        private void OpenWorldBoss(object data)
        {
            // Data that is not a WorldBossValue makes mData null, and the method then does nothing
            // further.
            mData = data as WorldBossValue;

            if (mData != null)
            {
                // All three countdowns are stopped first, so a repeated reply never leaves a
                // handler from the previous phase running.
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);

                // Open_flag 1 shows BottomStart and runs the end and attack countdowns. Any other
                // value shows BottomNotAt and runs only the opening countdown.
                if (mData.Open_flag == 1)
                {
                    bottomNotAt.SetActive(false);
                    bottomStart.SetActive(true);
                    startEndTime();

                    startAttackTime();

                    // Self_hurt is read by index: [2] is shown as the rank and [1] as the damage
                    // dealt. The percentage is truncated; for example, 1234 damage against a
                    // Max_boss_hp of 50000 gives 2.468, shown as 1234(2%).
                    mLblRank.text = mData.Self_hurt[2].ToString();
                    float bili = (float)mData.Self_hurt[1] / (float)(mData.Max_boss_hp) * 100;
                    mLblHurtNum.text = mData.Self_hurt[1].ToString() + "(" + ((int)bili).ToString();
                    mLblHurtNum.text += "%)";

                    mLblAttackNum.text = "+" + mData.Ht_add.ToString() + "%";

                    mBtnRank.transform.localPosition = new Vector3(131, -246);
                }
                else
                {
                    bottomNotAt.SetActive(true);
                    bottomStart.SetActive(false);
                    // Two seconds are added before counting. A reported 10 becomes 12, so the
                    // label counts from 11 down to 0 and the reopen request is sent on the
                    // thirteenth tick.
                    mData.Left_time = mData.Left_time + 2;
                    startStartTime();

                    // Auto-attack is switched off while waiting; ChangeAuto also restarts the
                    // attack countdown.
                    if (Auto_attack == 1)
                    {
                        ChangeAuto();
                    }

                    mBtnRank.transform.localPosition = new Vector3(192, -230);
                }

                mProHP.value = (float)mData.Boss_hp / (float)mData.Max_boss_hp;
                mLblHP.text = mData.Boss_hp.ToString() + "/" + mData.Max_boss_hp.ToString();
            }
        }

        private void startStartTime()
        {
            // Removing the handler before adding it keeps a single registration when a start
            // method is called repeatedly; the other two start methods follow the same pattern.
            UpdateManager.GetInstance().RemoveTimerHandler(UpdateStartTimer);
            UpdateManager.GetInstance().AddTimerHandler(UpdateStartTimer, 1f);
        }

        private void UpdateStartTimer()
        {
            // Each tick takes one second off Left_time and shows the rest. At zero it asks the
            // model for fresh state, and the reply goes through OpenWorldBoss, which stops this
            // countdown and chooses the new phase.
            if (mData.Left_time > 0)
            {
                mData.Left_time -= 1;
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
            UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1f);
        }

        /// <summary>
        /// Shares Left_time with UpdateStartTimer; OpenWorldBoss runs only one of the two at a
        /// time. While time remains, every tick re-enables the colliders of the attack, auto,
        /// diamond and gold buttons. When time runs out, those colliders are disabled so the
        /// buttons take no clicks, auto-attack is switched off and fresh state is requested.
        /// </summary>
        private void UpdateEndTimer()
        {
            if (mData.Left_time > 0)
            {
                mData.Left_time -= 1;
                mLblEndTime.text = XmlModel.GetLanguage("family_bossEndTime") + TimeHelper.GetString(mData.Left_time);

                BoxCollider bAttack = mBtnAttack.gameObject.GetComponent<BoxCollider>();
                bAttack.enabled = true;
                BoxCollider bAuto = mBtnAuto.gameObject.GetComponent<BoxCollider>();
                bAuto.enabled = true;
                BoxCollider bDiamond = mBtnDiamond.gameObject.GetComponent<BoxCollider>();
                bDiamond.enabled = true;
                BoxCollider bGold = mBtnGold.gameObject.GetComponent<BoxCollider>();
                bGold.enabled = true;
            }
            else
            {
                UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
                mLblEndTime.text = XmlModel.GetLanguage("family_bossEnd");

                BoxCollider bAttack = mBtnAttack.gameObject.GetComponent<BoxCollider>();
                bAttack.enabled = false;
                BoxCollider bAuto = mBtnAuto.gameObject.GetComponent<BoxCollider>();
                bAuto.enabled = false;
                BoxCollider bDiamond = mBtnDiamond.gameObject.GetComponent<BoxCollider>();
                bDiamond.enabled = false;
                BoxCollider bGold = mBtnGold.gameObject.GetComponent<BoxCollider>();
                bGold.enabled = false;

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
            UpdateManager.GetInstance().AddTimerHandler(UpdateAttackTimer, 1f);
        }

        /// <summary>
        /// Counts Cold_time down once per tick; for example, Cold_time 3 shows 2, 1 and 0 and acts
        /// on the fourth tick. At zero the handler removes itself. With auto-attack on it then
        /// requests a fight, and that fight's Finish notification reloads state, which restarts
        /// this countdown with the new Cold_time.
        /// </summary>
        private void UpdateAttackTimer()
        {
            if (mData.Cold_time > 0)
            {
                mData.Cold_time -= 1;
                timeAttack.SetActive(true);
                mLblAutoTime.text = mData.Cold_time.ToString();
                mLblAttackBtn.text = XmlModel.GetLanguage("family_bossAttack").Replace("\\n", "\n");
            }
            else
            {
                if (Auto_attack == 1)
                {
                    mBattleModel.RequestBattleFight("worldboss");
                }
                else
                {
                    timeAttack.SetActive(false);
                }

                UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
                mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
            }
        }

        /// <summary>
        /// With auto-attack off, the cooldown is zeroed and the current mData is replayed through
        /// OpenWorldBoss. That restarts the timers, so the next tick hides the cooldown display.
        /// With auto-attack on, a fight is requested at once.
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
                mBattleModel.RequestBattleFight("worldboss");
            }
        }

        /// <summary>
        /// One reply feeds both views. The popup opens only when OnClickRank has set isClickRank,
        /// and the flag is then cleared so later replies refresh only the inline ranking.
        /// </summary>
        private void OpenWorldBossRank(object data)
        {
            FamilyBossTopListValue listValue = data as FamilyBossTopListValue;
            if (mModel.isClickRank)
            {
                WorldBossRankPopup.Show(listValue, mData);
                mModel.isClickRank = false;
            }

            ChangeRanking(listValue);

        }

        /// <summary>
        /// The list is cleared first, so a null or empty listVO leaves it empty. Otherwise at most
        /// the first five entries are added; for example, eight entries give indexes 0 to 4.
        /// </summary>
        private void ChangeRanking(FamilyBossTopListValue data)
        {
            mListRank.DataProvider.Clear();
            if (data.listVO != null && data.listVO.Length > 0)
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
        /// Status 0 sets the bar and text to zero HP. Any other status shows the reported Hp
        /// against Max_boss_hp from the last state reply.
        /// </summary>
        private void ShowHurt(object data)
        {
            BossBloodValue value = data as BossBloodValue;
            if (value.Status == 0)
            {
                mProHP.value = 0;
                mLblHP.text = ("0/" + mData.Max_boss_hp).ToString();
            }
            else
            {
                mProHP.value = (float)value.Hp / (float)mData.Max_boss_hp;
                mLblHP.text = value.Hp.ToString() + "/" + mData.Max_boss_hp.ToString();
            }


            //showHurt
            int ranX = NGUITools.RandomRange(-200, 200);
            // Both labels share one random offset inside ShowPanel, with the name 38 units below
            // the damage text, so each report appears as a pair.
            int ranY = NGUITools.RandomRange(-135, 135);
            GameObject atLabel = GameObject.Instantiate(mLabelPrefab);
            atLabel.transform.parent = showHurtTrans;
            atLabel.transform.localScale = Vector3.one;
            atLabel.transform.localPosition = new Vector3(ranX, ranY);
            // The damage text is Kill_hp with a minus sign, so 350 becomes -350, shown in red.
            string hurtDesc = "-" + value.Kill_hp;
            UIBattleLabel atBattle = atLabel.GetComponent<UIBattleLabel>();
            atBattle.label.color = new Color(1, 0, 0);
            atBattle.label.text = hurtDesc;
            atBattle.StartTween(1f, 1f);

            GameObject atLabel2 = GameObject.Instantiate(mLabelPrefab);
            atLabel2.transform.parent = showHurtTrans;
            atLabel2.transform.localScale = Vector3.one;
            atLabel2.transform.localPosition = new Vector3(ranX, ranY - 38);
            UIBattleLabel atBattle2 = atLabel2.GetComponent<UIBattleLabel>();
            atBattle2.label.color = new Color(1, 0, 0);
            atBattle2.label.text = value.NickName;
            atBattle2.StartTweenNor(1f);

        }


        /// <summary>
        /// The payload's string form is parsed as whole seconds for Cold_time, and int.Parse throws
        /// on anything else. The attack countdown then restarts from that value.
        /// </summary>
        private void ResetTime(object data)
        {
            mData.Cold_time = int.Parse(data.ToString());
            startAttackTime();
        }

        /// <summary>
        /// Hands the end-of-event data to WorldBossEndPopup under this screen's transform; a
        /// payload of another type arrives as null.
        /// </summary>
        private void ShowEndReward(object data)
        {
            WorldBossEndPopup.Show(data as BossEndRewardValue, null, gameObject.transform);
        }

        /// <summary>
        /// Every finished battle reloads state, which restarts the cooldown and so lets auto-attack
        /// continue.
        /// </summary>
        private void FinishAttack(object data)
        {
            mModel.RequestOpenWorldBoss();
        }

        private void OnClickClose()
        {
            AudioManager.PlayButtonSound();
            ModuleManager.Hide();
        }

        private void OnClickRule()
        {
            AudioManager.PlayButtonSound();
            WorldBossRulePopup.Show(1);
        }

        private void OnClickGold()
        {
            AudioManager.PlayButtonSound();
            Inspire(1);
        }

        private void OnClickDiamond()
        {
            AudioManager.PlayButtonSound();
            Inspire(2);
        }

        /// <summary>
        /// Type 1 sends the gold inspire request at once, with no balance check or confirmation.
        /// Any other type compares the user's gold with 10. Below 10, an alert is shown whose
        /// confirm (Detail 1) hides this module and shows Pay. Otherwise a confirmation alert
        /// passes its answer to InspireByDiamond.
        /// </summary>
        private void Inspire(int type = 1)
        {
            if (type == 1)
            {
                InspireByGold(1);
            }
            else
            {
                if (GlobalModel.GetUser().gold < 10)
                {
                    Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),
                                             flag: 2,
                                             closeHandler: delegate (int Detail)
                                             {
                                                 if (Detail == 1)
                                                 {
                                                     ModuleManager.Hide();
                                                     ModuleManager.Show("Pay", false);
                                                 }
                                             });
                    alert.LabelYes = XmlModel.GetLanguage("under_pay");
                }
                else
                {
                    Alert.Show(XmlModel.GetLanguage("family_bossInspireDiamond"), "",
                               flag: 3,
                               closeHandler: InspireByDiamond);
                }
            }
        }

        /// <summary>
        /// The request is sent only when args is 1; InspireByDiamond receives the alert answer in
        /// the same form.
        /// </summary>
        private void InspireByGold(int args)
        {
            if (args == 1)
            {
                mModel.RequestInspireWorldBoss(1);
            }
        }

        private void InspireByDiamond(int args)
        {
            if (args == 1)
            {
                mModel.RequestInspireWorldBoss(2);
            }
        }

        /// <summary>
        /// The flag is set before the request, so OpenWorldBossRank knows this reply should open
        /// the popup.
        /// </summary>
        private void OnClickRank()
        {
            AudioManager.PlayButtonSound();
            mModel.isClickRank = true;
            mModel.RequestGetTopList();
        }

        private void OnClickAuto()
        {
            AudioManager.PlayButtonSound();
            ChangeAuto();
        }

        /// <summary>
        /// Flips Auto_attack between 0 and 1 and swaps the button caption. The attack countdown
        /// restarts either way, so turning auto-attack on with the cooldown already at zero starts
        /// a fight on the next tick.
        /// </summary>
        private void ChangeAuto()
        {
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

        private void OnClickAttack()
        {

            AudioManager.PlayButtonSound();

            // During a cooldown, a click becomes an offer to buy the cooldown off. The price rises
            // by 20 per Reset_proc step and is capped at 200: Reset_proc 0 gives 20, 4 gives 100,
            // and 9 or more gives 200.
            if (mData.Cold_time > 0)
            {

                if (mData.Reset_proc > 9)
                {
                    CheckIfDiamond(200);
                }
                else
                {
                    CheckIfDiamond(20 * (mData.Reset_proc + 1));
                }

                return;
            }

            // Outside a cooldown the fight is requested directly, and the fourth argument true is
            // passed only when auto-attack is off.
            if (Auto_attack == 0)
            {
                mBattleModel.RequestBattleFight("worldboss", null, true, true);
            }
            else
            {
                mBattleModel.RequestBattleFight("worldboss", null, true);
            }
        }

        /// <summary>
        /// When isGoldWorldBossReverse is set, a GoldAlert shows the price first and the balance is
        /// checked only after confirmation (args 1). Otherwise the balance is checked at once.
        /// Enough gold calls BuyLive(1); too little shows the same pay-offer alert as Inspire.
        /// </summary>
        private void CheckIfDiamond(int gold)
        {
            if (SettingConfig.isGoldWorldBossReverse)
            {
                GoldAlert.Show(SettingConfig.isGoldWorldBossReverse, string.Format(XmlModel.GetLanguage("family_bossBuyLive"), gold), "", 3, null, delegate(int args)
                {
                    if (args == 1)
                    {
                        if (GlobalModel.GetUser().gold >= gold)
                        {
                            BuyLive(1);
                            return;
                        }
                        Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), flag: 2, closeHandler: delegate (int Detail)
                            {
                                if (Detail == 1)
                                {
                                    ModuleManager.Hide();
                                    ModuleManager.Show("Pay", false);
                                }
                            });
                        alert.LabelYes = XmlModel.GetLanguage("under_pay");
                    }
                });
            }
            else
            {
                if (GlobalModel.GetUser().gold >= gold)
                {
                    BuyLive(1);
                    return;
                }
                else
                {
                    Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), flag: 2, closeHandler: delegate (int Detail)
                        {
                            if (Detail == 1)
                            {
                                ModuleManager.Hide();
                                ModuleManager.Show("Pay", false);
                            }
                        });
                    alert.LabelYes = XmlModel.GetLanguage("under_pay");
                }
            }
        }

        /// <summary>
        /// Branches on mData.Auto_attack from the state reply, not on this class's Auto_attack
        /// field. In both branches, a cooldown already at zero goes straight to a fight and a
        /// remaining cooldown sends RequestDecreLive. The branches differ only in the third
        /// RequestBattleFight argument.
        /// </summary>
        private void BuyLive(int args)
        {
            if (args == 1)
            {
                if (mData.Auto_attack == 1)
                {
                    if (mData.Cold_time <= 0)
                    {
                        mBattleModel.RequestBattleFight("worldboss", null, false, true);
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
                        mBattleModel.RequestBattleFight("worldboss", null, true, true);
                    }
                    else
                    {
                        mModel.RequestDecreLive();
                    }
                }
            }
        }

    }

}
