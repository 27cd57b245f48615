using UnityEngine;

namespace SLGLibrary
{
	/// <summary>
	/// Family boss window.
	/// </summary>
	internal class LFamilyBossPopup : LSharpBehaviour
	{
		/// <summary>
		/// The main.
		/// </summary>
		private FamilyBossPopup mMain;
		/// <summary>
		/// The FamilyModel.
		/// </summary>
		private FamilyModel mModel;
		/// <summary>
		/// The battle model.
		/// </summary>
		private BattleModel mBattleModel;
		/// <summary>
		/// 自动攻击开关.
		/// </summary>
		private int Auto_attack = 0;
		/// <summary>
		/// 名称.
		/// </summary>
		private UILabel mLblName;
		/// <summary>
		/// The HP.
		/// </summary>
		private UILabel mLblHP;
		/// <summary>
		/// The progress HP.
		/// </summary>
		private UIProgressBar mProHP;
		/// <summary>
		/// The bottom not at.
		/// </summary>
		private GameObject bottomNotAt;
		/// <summary>
		/// The label start.
		/// </summary>
		private UILabel mLblStart;
		/// <summary>
		/// The label start cost.
		/// </summary>
		private UILabel mLblStartCost;
		/// <summary>
		/// The button start.
		/// </summary>
		private UIButton mBtnStart;
		/// <summary>
		/// The bottom start.
		/// </summary>
		private GameObject bottomStart;
		/// <summary>
		/// The label gold button title.
		/// </summary>
		private UILabel mLblGoldBtnTitle;
		/// <summary>
		/// The label gold button cost.
		/// </summary>
		private UILabel mLblGoldBtnCost;
		/// <summary>
		/// The label diamond button title.
		/// </summary>
		private UILabel mLblDiamondBtnTitle;
		/// <summary>
		/// The label diamond button cost.
		/// </summary>
		private UILabel mLblDiamondBtnCost;
		/// <summary>
		/// The end time.
		/// </summary>
		private UILabel mLblEndTime;
		/// <summary>
		/// The label rank title.
		/// </summary>
		private UILabel mLblRankTitle;
		/// <summary>
		/// The label rank.
		/// </summary>
		private UILabel mLblRank;
		/// <summary>
		/// The label hurt.
		/// </summary>
		private UILabel mLblHurt;
		/// <summary>
		/// The label hurt number.
		/// </summary>
		private UILabel mLblHurtNum;
		/// <summary>
		/// The label attack.
		/// </summary>
		private UILabel mLblAttack;
		/// <summary>
		/// The label attack number.
		/// </summary>
		private UILabel mLblAttackNum;
		/// <summary>
		/// The label automatic button.
		/// </summary>
		private UILabel mLblAutoBtn;
		/// <summary>
		/// The label attack button.
		/// </summary>
		private UILabel mLblAttackBtn;
		/// <summary>
		/// 攻击时间.
		/// </summary>
		private UILabel mLblAutoTime;
		/// <summary>
		/// The button rule.
		/// </summary>
		private UIButton mBtnRule;
		/// <summary>
		/// The button gold.
		/// </summary>
		private UIButton mBtnGold;
		/// <summary>
		/// The button diamond.
		/// </summary>
		private UIButton mBtnDiamond;
		/// <summary>
		/// The button rank.
		/// </summary>
		private UIButton mBtnRank;
		/// <summary>
		/// The button auto.
		/// </summary>
		private UIButton mBtnAuto;
		/// <summary>
		/// The button attack.
		/// </summary>
		private UIButton mBtnAttack;
		/// <summary>
		/// The button close.
		/// </summary>
		private UIButton mBtnClose;
		/// <summary>
		/// The time attack.
		/// </summary>
		private GameObject timeAttack;
		/// <summary>
		/// The prefab label.
		/// </summary>
		private GameObject mLabelPrefab;
		/// <summary>
		/// The show hurt trans.
		/// </summary>
		private Transform showHurtTrans;
		/// <summary>
		/// Raises the init L sharp event.
		/// </summary>
		/// <param name="data">Data.</param>
		protected override void InitLSharp(object data)
		{
			// The base call runs first so mScript is set before it is cast; mMain is null if the
			// script is not a FamilyBossPopup.
			base.InitLSharp(data);
			mMain = mScript as FamilyBossPopup;
		}
		/// <summary>
		/// Init this instance.
		/// </summary>
		protected override void Start()
		{
			// Observers are registered before any widget lookup, so a model notification that
			// arrives before Start ends would reach handlers whose labels are still null.
			mModel = ModelManager.GetModel<FamilyModel>();
			mModel.AddObserver("refreshBossData",RefreshBossData);
			mModel.AddObserver("openBossRank",OpenBossRank);
			mModel.AddObserver("showBossHurt",OnShowHurt);
			mModel.AddObserver("showBossEnd",ShowBossEnd);
			mModel.AddObserver("buyBossLive", BuyLiveSuccess);
			mBattleModel = ModelManager.GetModel<BattleModel>();
			mBattleModel.AddObserver("Finish",FinishAttack);
			mLblName = UnityHelper.GetLabel(transform,"Top/BossName");
			mLblHP = UnityHelper.GetLabel(transform,"Top/BossHpBar/Hp");
			mProHP = UnityHelper.GetObject(transform,"Top/BossHpBar").GetComponent<UIProgressBar>();
			mBtnRule = UnityHelper.GetButton(transform,"Top/Btn_rule");
			bottomNotAt = UnityHelper.GetObject(transform,"BottomNotAt");
			mLblStart = UnityHelper.GetLabel(transform,"BottomNotAt/Btn_start/Label");
			mLblStartCost = UnityHelper.GetLabel(transform,"BottomNotAt/Btn_start/LabelCost");
			mBtnStart = UnityHelper.GetButton(transform,"BottomNotAt/Btn_start");
			bottomStart = UnityHelper.GetObject(transform,"BottomStart");
			mLblGoldBtnTitle = UnityHelper.GetLabel(transform,"BottomStart/Btn_gold/Title");
			mLblGoldBtnCost = UnityHelper.GetLabel(transform,"BottomStart/Btn_gold/Cost");
			mLblDiamondBtnTitle = UnityHelper.GetLabel(transform,"BottomStart/Btn_diamond/Title");
			mLblDiamondBtnCost = UnityHelper.GetLabel(transform,"BottomStart/Btn_diamond/Cost");
			mLblEndTime = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_endTime");
			mLblRankTitle = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_rankTitle");
			mLblRank = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_rank");
			mLblHurt = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_hurt");
			mLblHurtNum = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_hurtNum");
			mLblAttack = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_attack");
			mLblAttackNum = UnityHelper.GetLabel(transform,"BottomStart/Middle/Lbl_attackNum");
			mLblAutoBtn = UnityHelper.GetLabel(transform,"BottomStart/Btn_auto/Label");
			mLblAttackBtn = UnityHelper.GetLabel(transform,"BottomStart/Btn_attack/Label");
			mLblAutoTime = UnityHelper.GetLabel(transform,"BottomStart/Time/Label");
			mBtnGold = UnityHelper.GetButton(transform,"BottomStart/Btn_gold");
			mBtnDiamond = UnityHelper.GetButton(transform,"BottomStart/Btn_diamond");
			mBtnRank = UnityHelper.GetButton(transform,"Btn_rank");
			mBtnAuto = UnityHelper.GetButton(transform,"BottomStart/Btn_auto");
			mBtnAttack = UnityHelper.GetButton(transform,"BottomStart/Btn_attack");
			mBtnClose = UnityHelper.GetButton(transform,"Btn_close");
			timeAttack = UnityHelper.GetObject(transform,"BottomStart/Time");
			mLblName.text = XmlModel.GetLanguage("family_bossName");
			mLblStart.text = XmlModel.GetLanguage("family_bossSummon");
			// Cost labels are fixed text and are not read from the model; the checks in
			// OnClickStart and CheckIfDiamond compare against their own literals.
			mLblStartCost.text = "#D# 500";
			mLblGoldBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
			mLblGoldBtnCost.text = "#G# 2000";
			mLblDiamondBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
			mLblDiamondBtnCost.text = "#D# 10";
			mLblRankTitle.text = XmlModel.GetLanguage("family_bossRank");
			// Language strings store line breaks as a literal backslash-n, which is turned into a
			// real newline here and wherever these keys are shown.
			mLblAutoBtn.text = XmlModel.GetLanguage("family_bossAttackAuto").Replace(@"\n","\n");
			mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
			mLblHurt.text = XmlModel.GetLanguage("family_bossHurt");
			mLblAttack.text = XmlModel.GetLanguage("family_bossAttackAdd");
			EventDelegate.Add(mBtnRule.onClick,OnClickRule);
			EventDelegate.Add(mBtnStart.onClick,OnClickStart);
			EventDelegate.Add(mBtnGold.onClick,OnClickGold);
			EventDelegate.Add(mBtnDiamond.onClick,OnClickDiamond);
			EventDelegate.Add(mBtnRank.onClick,OnClickRank);
			EventDelegate.Add(mBtnAuto.onClick,OnClickAuto);
			EventDelegate.Add(mBtnAttack.onClick,OnClickAttack);
			EventDelegate.Add(mBtnClose.onClick,Close);
			mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
			showHurtTrans = UnityHelper.GetObject(transform, "ShowPanel").transform;
			base.Start();
		}
		/// <summary>
		/// Raises the click rule event.
		/// </summary>
		private void OnClickRule()
		{
			AudioManager.PlayButtonSound();
			LabelScrollPopup.Show(XmlModel.GetLanguage("family_bossRule").Replace(@"\n","\n"),XmlModel.GetLanguage("family_bossRuleTitle"), null, true);
		}
		/// <summary>
		/// Raises the click start event.
		/// </summary>
		private void OnClickStart()
		{
			AudioManager.PlayButtonSound();
			// A free summon skips every cost check and confirmation.
			if (mMain.mData.Free_call == 1)
			{
				mModel.RequestCallBoss();
				return;
			}
			// Both branches test the same 500 threshold; this flag only adds a confirmation dialog
			// first, and the request is sent only when it returns 1.
			if (SettingConfig.isGoldFamilyBoss)
			{
				GoldAlert.Show(SettingConfig.isGoldFamilyBoss, XmlModel.GetLanguage("family_bossCostHint"),XmlModel.GetLanguage("family_hint"),3,null, (int args) =>
				{
					if (args == 1)
					{
						if (GlobalModel.GetUser().gold >= 500)
						{
							mModel.RequestCallBoss();
						}
						else
						{
							var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int Detail)=>{
								if (Detail == 1)
								{
									ModuleManager.Hide();
									ModuleManager.Show("Pay",false);
									// The boss window closes as well, so the pay screen is not
									// stacked under it.
									Close();
								}
							},"com_confirm","com_cancel");
							a.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				});
			}
			else
			{
				if (GlobalModel.GetUser().gold >= 500)
				{
					mModel.RequestCallBoss();
				}
				else
				{
					var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int Detail)=>{
						if (Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay",false);
							Close();
						}
					},"com_confirm","com_cancel");
					a.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		/// <summary>
		/// buy this instance.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void Buy(int args)
		{
			if (args == 1)
			{
				mModel.RequestCallBoss();
			}
		}
		/// <summary>
		/// Raises the click gold event.
		/// </summary>
		private void OnClickGold()
		{
			AudioManager.PlayButtonSound();
			Inspire();
		}

		/// <summary>
		/// Raises the click diamond event.
		/// </summary>
		private void OnClickDiamond()
		{
			AudioManager.PlayButtonSound();
			// Diamond buff is type 2; Inspire defaults to type 1 for gold.
			Inspire(2);
		}
		/// <summary>
		/// Inspire the specified type.
		/// </summary>
		/// <param name="type">金币(1) or 钻石(2).</param>
		private void Inspire(int type = 1)
		{
			if (type == 1)
			{
				// The gold buff is requested at once with no confirmation or balance check on this
				// side.
				InspireByGold(1);
			}
			else
			{
				// The diamond buff asks for confirmation, and InspireByDiamond sends the request
				// only when the dialog returns 1.
				if (GlobalModel.GetUser().gold >= 10)
				{
					Alert.Show(XmlModel.GetLanguage("family_bossInspireDiamond"), "" , 3, null, InspireByDiamond, "com_confirm", "com_cancel");
				}
				else
				{
					var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int Detail)=>{
						if (Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay",false);
						}
					},"com_confirm","com_cancel");
					a.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		/// <summary>
		/// Inspires the gold.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void InspireByGold(int args)
		{
			if (args == 1)
			{
				mModel.RequestInspire(1);
			}
		}
		/// <summary>
		/// Inspires the by dia.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void InspireByDiamond(int args)
		{
			if (args == 1)
			{
				mModel.RequestInspire(2);
			}
		}
		/// <summary>
		/// Raises the click rank event.
		/// </summary>
		private void OnClickRank()
		{
			AudioManager.PlayButtonSound();
			mModel.RequestGetTopList();
		}
		/// <summary>
		/// Raises the click auto event.
		/// </summary>
		private void OnClickAuto()
		{
			AudioManager.PlayButtonSound();
			ChangeAuto();
		}
		/// <summary>
		/// Changes the auto.
		/// </summary>
		private void ChangeAuto()
		{
			// Auto_attack only ever holds 0 or 1; each call flips it, swaps the button text and
			// restarts the cooldown timer.
			if (Auto_attack == 0)
			{
				Auto_attack = 1;
				mLblAutoBtn.text = XmlModel.GetLanguage("family_bossCancelAttackAuto").Replace(@"\n","\n");
			}
			else if (Auto_attack == 1)
			{
				Auto_attack = 0;
				mLblAutoBtn.text = XmlModel.GetLanguage("family_bossAttackAuto").Replace(@"\n","\n");
			}
			startAttackTime();
		}
		/// <summary>
		/// Raises the click attack event.
		/// </summary>
		private void OnClickAttack()
		{
			AudioManager.PlayButtonSound();
			// With the cooldown over, a manual attack is sent only when auto mode is off; in auto
			// mode UpdateAttackTimer sends it.
			if (mMain.mData.Cold_time <= 0)
			{
				if (Auto_attack == 0)
				{
					mBattleModel.RequestBattleFight("familyboss",null,true,true,true);
				}
			}
			else
			{
				// Skipping the cooldown costs 20 times (Clean_proc + 1), capped at 200: Clean_proc
				// 0 gives 20, 4 gives 100, 10 or more gives 200.
				if (mMain.mData.Clean_proc > 9)
				{
					CheckIfDiamond(200);
				}
				else
				{
					CheckIfDiamond(20 * (mMain.mData.Clean_proc + 1));
				}
			}
		}

		/// <summary>
		/// Raises the click attack event.
		/// </summary>
		private void CheckIfDiamond(int gold)
		{
			if (SettingConfig.isGoldFamilyBossReverse)
			{
				GoldAlert.Show(SettingConfig.isGoldFamilyBossReverse, string.Format(XmlModel.GetLanguage("family_bossBuyLive"),gold),"",3,null,(int args) =>
				{
					if (args == 1)
					{
						if (GlobalModel.GetUser().gold >= gold)
						{
							BuyLive(1);
						}
						else
						{
							var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int Detail)=>{
								if (Detail == 1)
								{
									ModuleManager.Hide();
									ModuleManager.Show("Pay",false);
								}
							},"com_confirm","com_cancel");
							a.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				});
			}
			else
			{
				if (GlobalModel.GetUser().gold >= gold)
				{
					BuyLive(1);
				}
				else
				{
					var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int Detail)=>{
						if (Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay",false);
						}
					},"com_confirm","com_cancel");
					a.LabelYes = XmlModel.GetLanguage("under_pay");
				}
			}
		}
		/// <summary>
		/// Buys the channge.
		/// </summary>
		/// <param name="args">Arguments.</param>
		private void BuyLive(int args)
		{
			if (args == 1)
			{
				// The fourth argument to RequestBattleFight is false in auto mode and true for
				// manual attacks, matching UpdateAttackTimer and BuyLiveSuccess.
				if (Auto_attack == 1)
				{
					if (mMain.mData.Cold_time <= 0)
					{
						mBattleModel.RequestBattleFight("familyboss",null,true,false,true);
					}
					else
					{
						// While still cooling down, the purchase goes to the server first; the
						// attack follows in BuyLiveSuccess once "buyBossLive" is raised.
						mModel.RequestDecreLive();
					}
				}
				else
				{
					if (mMain.mData.Cold_time <= 0)
					{
						mBattleModel.RequestBattleFight("familyboss",null,true,true,true);
					}
					else
					{
						mModel.RequestDecreLive();
					}
				}
			}
		}
		/// <summary>
		/// Commits the data.
		/// </summary>
		protected void CommitData()
		{
			if (mMain.mData != null)
			{
				// Both timers are dropped before any branch so a refresh never leaves a second
				// copy running or a timer ticking against stale data.
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
				if (mMain.mData.Open_flag == 1)
				{
					bottomNotAt.SetActive(false);
					bottomStart.SetActive(true);
					startEndTime();
					startAttackTime();
					// Self_hurt is read by index: [1] is this player's damage and [2] their rank,
					// so it must hold at least three entries.
					mLblRank.text = mMain.mData.Self_hurt[2].ToString();
					// Damage share is cut to a whole percent: 1234 of 10000 HP gives 12.34, shown
					// as "1234(12%)".
					float hurtPercent = (float)mMain.mData.Self_hurt[1] / (float)mMain.mData.Max_boss_hp * 100;
					mLblHurtNum.text = mMain.mData.Self_hurt[1].ToString()+"("+((int)hurtPercent).ToString();
					mLblHurtNum.text +="%)";
					mLblAttackNum.text = "+"+mMain.mData.Ht_add.ToString()+"%";
					mBtnRank.transform.localPosition = new Vector3(131,-246);
				}
				else
				{
					bottomNotAt.SetActive(true);
					bottomStart.SetActive(false);
					if (mMain.mData.Free_call == 1)
					{
						mLblStartCost.gameObject.SetActive(false);
						mLblStart.transform.localPosition = Vector3.zero;
					}
					else
					{
						mLblStartCost.gameObject.SetActive(true);
						mLblStart.transform.localPosition = new Vector3(0.0f,18.0f);
					}
					// If the boss is not active, auto mode is switched off so it does not carry
					// into the next summon.
					if (Auto_attack == 1)
					{
						ChangeAuto();
					}
					mBtnRank.transform.localPosition = new Vector3(192,-230);
				}
				// Max_boss_hp is the divisor here and in the share above; a zero value gives
				// infinity or NaN rather than an exception.
				mProHP.value = (float)mMain.mData.Boss_hp / (float)mMain.mData.Max_boss_hp;
				mLblHP.text = mMain.mData.Boss_hp.ToString() + "/"+mMain.mData.Max_boss_hp.ToString();
			}
		}
		/// <summary>
		/// Starts the end time.
		/// </summary>
		private void startEndTime()
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
			UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1f, -1);
		}
		/// <summary>
		/// Updates the end timer.
		/// </summary>
		private void UpdateEndTimer()
		{
			if (mMain.mData.Left_time > 0)
			{
				// The countdown is kept only on the client, one second per tick, by lowering
				// Left_time on the shared data object.
				mMain.mData.Left_time -- ;
				mLblEndTime.text = TimeHelper.GetString(mMain.mData.Left_time);
				mBtnAttack.gameObject.GetComponent<BoxCollider>().enabled = true;
				mBtnAuto.gameObject.GetComponent<BoxCollider>().enabled = true;
				mBtnDiamond.gameObject.GetComponent<BoxCollider>().enabled = true;
				mBtnGold.gameObject.GetComponent<BoxCollider>().enabled = true;
			}
			else
			{
				// When time runs out, the attack, auto and buff buttons lose their colliders and
				// auto mode is turned off; the next tick with time left turns them back on.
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
			}
		}
		/// <summary>
		/// Starts the attack time.
		/// </summary>
		private void startAttackTime()
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
			UpdateManager.GetInstance().AddTimerHandler(UpdateAttackTimer, 1f, -1);
		}
		/// <summary>
		/// Updates the attack timer.
		/// </summary>
		private void UpdateAttackTimer()
		{
			// In auto mode the end of the cooldown starts an attack by itself; the timer stops
			// either way and is started again by CommitData after the fight refreshes the data.
			if (mMain.mData.Cold_time <= 0)
			{
				if (Auto_attack == 1)
				{
					mBattleModel.RequestBattleFight("familyboss",null,true,false,true);
				}
				else
				{
					timeAttack.SetActive(false);
				}
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
				mLblAttackBtn.text =XmlModel.GetLanguage("worldboss_bossAttack"); 
			}
			else
			{
				// Cold_time is lowered before it is shown, so the label runs from one less than
				// the server value down to 0.
				mMain.mData.Cold_time -- ;
				timeAttack.SetActive(true);
				mLblAutoTime.text = (mMain.mData.Cold_time).ToString();
				mLblAttackBtn.text = XmlModel.GetLanguage("family_bossAttack").Replace(@"\n","\n");
			}
		}

		/// <summary>
		/// Open the specified parent.
		/// </summary>
		/// <param name="parent">Parent.</param>
		private void Open(Transform parent = null)
		{
			PopupManager.AddPopup(gameObject,true,true,parent);
		}

		/// <summary>
		/// Close this instance.
		/// </summary>
		private void Close()
		{
			AudioManager.PlayCloseSound();
			// Timers and the static instance are cleared here because UpdateManager would keep
			// calling these handlers after the popup is removed.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
			mMain.eventHandler = null;
			FamilyBossPopup.mInstance = null;
			PopupManager.RemovePopup(gameObject, true);
		}
		/// <summary>
		/// Sets the hurt.
		/// </summary>
		/// <param name="data">Data.</param>
		private void setHurt(object data)
		{
			BossBloodValue g = data as BossBloodValue;
			// Status 0 shows the bar empty and ignores g.Hp.
			if (g.Status == 0)
			{
				mProHP.value = 0;
				mLblHP.text = "0" + "/"+mMain.mData.Max_boss_hp.ToString();
			}
			else
			{
				mProHP.value =(float)g.Hp / (float)mMain.mData.Max_boss_hp;
				mLblHP.text = g.Hp.ToString() + "/"+mMain.mData.Max_boss_hp.ToString();
			}
			// Each hit appears at a random point in a 400 by 270 area around ShowPanel, with the
			// attacker's name 38 units below the damage.
			int floatX = NGUITools.RandomRange(-200,200);
			int floatY = NGUITools.RandomRange(-135,135);
			GameObject hurt = GameObject.Instantiate(mLabelPrefab) as GameObject;
			hurt.transform.parent = showHurtTrans;
			hurt.transform.localScale = Vector3.one;
			hurt.transform.localPosition = new Vector3(floatX,floatY);
			string str = "-" + g.Kill_hp.ToString();
			UIBattleLabel hurtLabel = hurt.GetComponent<UIBattleLabel>();
			hurtLabel.label.color = new Color(1f,0f,0f);
			hurtLabel.label.text = str;
			hurtLabel.StartTween(1f,1f);
			GameObject name = GameObject.Instantiate(mLabelPrefab) as GameObject;
			name.transform.parent = showHurtTrans;
			name.transform.localScale = Vector3.one;
			name.transform.localPosition = new Vector3(floatX,floatY -38);
			UIBattleLabel nameLabel = name.GetComponent<UIBattleLabel>();
			nameLabel.label.color = new Color(1f,0f,0f);
			nameLabel.label.text = g.NickName;
			nameLabel.StartTweenNor(1f);
		}
		/// <summary>
		/// Calls the boss.
		/// </summary>
		/// <param name="data">Data.</param>
		private void CallBoss(object data)
		{
			if (Auto_attack == 1)
			{
				ChangeAuto();
			}
		}
		/// <summary>
		/// Refreshs the boss data.
		/// </summary>
		/// <param name="data">Data.</param>
		private void RefreshBossData(object data)
		{
			// The new data is stored and the screen is rebuilt through InvalidNow rather than by
			// calling CommitData directly.
			mMain.mData = data as BossValue;
			mMain.InvalidNow();
		}
		/// <summary>
		/// Opens the boss rank.
		/// </summary>
		/// <param name="data">Data.</param>
		private void OpenBossRank(object data)
		{
			FamilyBossRankPopup.Show(data as FamilyBossTopListValue, null, null);
		}
		/// <summary>
		/// Shows the end.
		/// </summary>
		/// <param name="data">Data.</param>
		private void ShowBossEnd(object data)
		{
			// The end reward popup opens only for players who did damage in this event.
			if (mMain.mData.Self_hurt[1] > 0)
			{
				WorldBossEndPopup.Show(data as BossEndRewardValue, null, this.gameObject.transform);
			}
		}
		/// <summary>
		/// 购买次数回调.
		/// </summary>
		/// <param name="data">Data.</param>
		private void BuyLiveSuccess(object data)
		{
			if (Auto_attack == 0)
			{
				mBattleModel.RequestBattleFight("familyboss",null,true,true,true);
			}
			else if (Auto_attack == 1)
			{
				mBattleModel.RequestBattleFight("familyboss",null,true,false,true);
			}
		}
		/// <summary>
		/// Finishs the attack.
		/// </summary>
		/// <param name="data">Data.</param>
		private void FinishAttack(object data)
		{
			// After each fight, fresh boss data is requested so cooldown, rank and HP match the
			// server.
			mModel.RequestOpenBoss();
		}
		/// <summary>
		/// 有用户攻击.
		/// </summary>
		/// <param name="data">Data.</param>
		private void OnShowHurt(object data)
		{
			BossBloodValue temp = data as BossBloodValue;
			// Hurt broadcasts can arrive after Close cleared the instance; they are ignored then.
			if (FamilyBossPopup.mInstance != null)
			{
				setHurt(data);
				// Attacks by this user are matched by nickname and trigger a full refresh; other
				// players' hits update only the HP bar.
				if (temp.NickName == GlobalModel.GetUser().nickname)
				{
					ModelManager.GetModel<FamilyModel>().RequestOpenBoss();
				}
			}
		}
		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		protected override void OnDestroy()
		{
			// Start may not have run before destruction, so the models can still be null here.
			if (mModel != null)
			{
				mModel.RemoveObserver("refreshBossData",RefreshBossData);
				mModel.RemoveObserver("openBossRank",OpenBossRank);
				mModel.RemoveObserver("showBossHurt",OnShowHurt);
				mModel.RemoveObserver("showBossEnd",ShowBossEnd);
				mModel.RemoveObserver("buyBossLive", BuyLiveSuccess);
			}
			if (mBattleModel != null)
			{
				mBattleModel.RemoveObserver("Finish",FinishAttack);
			}
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
		}
	}
}
