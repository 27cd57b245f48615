/*
 * Runs a single family-boss popup. It shows the boss HP and lets the player summon the boss, buy
 * buffs, attack by hand or automatically, and open the damage ranking. Static Show creates the
 * instance once, then stores new boss data and a handler on each call and calls InvalidNow.
 * CommitData redraws from mData and restarts two one-second timers, which count down
 * mData.Left_time and mData.Cold_time in place. Button actions go out either as string commands to
 * eventHandler or as fight requests to BattleModel. Observers registered in Start bring results
 * back, and Close and OnDestroy remove the timers.
 */
using System;
using UnityEngine;

public class FamilyBossPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// The one live popup. Show sets it and Close clears it, so the next Show builds a new object.
	/// </summary>
	public static FamilyBossPopup mInstance;

	/// <summary>
	/// Receives string commands: "callBoss", "gold", "diamond", "openRank", "buyLive" and "reset".
	/// Show replaces it on every call, even with null, and Close clears it.
	/// </summary>
	public TypeEventHandler eventHandler;

	/// <summary>
	/// Boss state drawn by CommitData. The timers decrement its Left_time and Cold_time directly,
	/// so the countdown lives in this object.
	/// </summary>
	public BossValue mData;

	private FamilyModel mModel;

	private BattleModel mBattleModel;

	/// <summary>
	/// 0 is manual and 1 is auto-attack. Only ChangeAuto flips it, and several paths switch auto
	/// off by calling ChangeAuto when it is 1.
	/// </summary>
	private int Auto_attack;

	private UILabel mLblName;

	private UILabel mLblHP;

	private UIProgressBar mProHP;

	private GameObject bottomNotAt;

	private UILabel mLblStart;

	private UILabel mLblStartCost;

	private UIButton mBtnStart;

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

	private UIButton mBtnClose;

	private GameObject timeAttack;

	private GameObject mLabelPrefab;

	private Transform showHurtTrans;

	protected override void Start()
	{
		// These observers match the ones OnDestroy removes. Any added here must also be removed
		// there.
		mModel = ModelManager.GetModel<FamilyModel>();
		mModel.AddObserver("refreshBossData", RefreshBossData);
		mModel.AddObserver("openBossRank", OpenBossRank);
		mModel.AddObserver("showBossHurt", ShowHurt);
		mModel.AddObserver("showBossEnd", ShowBossEnd);
		mModel.AddObserver("buyBossLive", BuyLiveSuccess);
		mBattleModel = ModelManager.GetModel<BattleModel>();
		mBattleModel.AddObserver("Finish", FinishAttack);
		mLblName = UnityHelper.GetLabel(base.transform, "Top/BossName");
		mLblHP = UnityHelper.GetLabel(base.transform, "Top/BossHpBar/Hp");
		mProHP = UnityHelper.Get<UIProgressBar>(base.transform, "Top/BossHpBar");
		mBtnRule = UnityHelper.GetButton(base.transform, "Top/Btn_rule");
		bottomNotAt = UnityHelper.GetObject(base.transform, "BottomNotAt");
		mLblStart = UnityHelper.GetLabel(base.transform, "BottomNotAt/Btn_start/Label");
		mLblStartCost = UnityHelper.GetLabel(base.transform, "BottomNotAt/Btn_start/LabelCost");
		mBtnStart = UnityHelper.GetButton(base.transform, "BottomNotAt/Btn_start");
		bottomStart = UnityHelper.GetObject(base.transform, "BottomStart");
		mLblGoldBtnTitle = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_gold/Title");
		mLblGoldBtnCost = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_gold/Cost");
		mLblDiamondBtnTitle = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_diamond/Title");
		mLblDiamondBtnCost = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_diamond/Cost");
		mLblEndTime = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_endTime");
		mLblRankTitle = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_rankTitle");
		mLblRank = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_rank");
		mLblHurt = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_hurt");
		mLblHurtNum = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_hurtNum");
		mLblAttack = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_attack");
		mLblAttackNum = UnityHelper.GetLabel(base.transform, "BottomStart/Middle/Lbl_attackNum");
		mLblAutoBtn = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_auto/Label");
		mLblAttackBtn = UnityHelper.GetLabel(base.transform, "BottomStart/Btn_attack/Label");
		mLblAutoTime = UnityHelper.GetLabel(base.transform, "BottomStart/Time/Label");
		mBtnGold = UnityHelper.GetButton(base.transform, "BottomStart/Btn_gold");
		mBtnDiamond = UnityHelper.GetButton(base.transform, "BottomStart/Btn_diamond");
		mBtnRank = UnityHelper.GetButton(base.transform, "Btn_rank");
		mBtnAuto = UnityHelper.GetButton(base.transform, "BottomStart/Btn_auto");
		mBtnAttack = UnityHelper.GetButton(base.transform, "BottomStart/Btn_attack");
		mBtnClose = UnityHelper.GetButton(base.transform, "Btn_close");
		timeAttack = UnityHelper.GetObject(base.transform, "BottomStart/Time");
		mLblName.text = XmlModel.GetLanguage("family_bossName");
		mLblStart.text = XmlModel.GetLanguage("family_bossSummon");
		// The 500 in this text matches the gold threshold OnClickStart checks. Changing one
		// without the other makes the label and the check disagree.
		mLblStartCost.text = "#D# 500";
		mLblGoldBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
		mLblGoldBtnCost.text = "#G# 2000";
		mLblDiamondBtnTitle.text = XmlModel.GetLanguage("family_bossBuff");
		mLblDiamondBtnCost.text = "#D# 10";
		mLblRankTitle.text = XmlModel.GetLanguage("family_bossRank");
		// Language entries hold a literal backslash-n, which is turned into a real line break for
		// the two-line button text.
		mLblAutoBtn.text = XmlModel.GetLanguage("family_bossAttackAuto").Replace("\\n", "\n");
		mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
		mLblHurt.text = XmlModel.GetLanguage("family_bossHurt");
		mLblAttack.text = XmlModel.GetLanguage("family_bossAttackAdd");
		EventDelegate.Add(mBtnRule.onClick, OnClickRule);
		EventDelegate.Add(mBtnStart.onClick, OnClickStart);
		EventDelegate.Add(mBtnGold.onClick, OnClickGold);
		EventDelegate.Add(mBtnDiamond.onClick, OnClickDiamond);
		EventDelegate.Add(mBtnRank.onClick, OnClickRank);
		EventDelegate.Add(mBtnAuto.onClick, OnClickAuto);
		EventDelegate.Add(mBtnAttack.onClick, OnClickAttack);
		EventDelegate.Add(mBtnClose.onClick, Close);
		// Loaded once here, then instantiated twice for each hit in setHurt.
		mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");
		showHurtTrans = UnityHelper.Get<Transform>(base.transform, "ShowPanel");
		base.Start();
	}

	private void OnClickRule()
	{
		AudioManager.PlayButtonSound();
		LabelScrollPopup.Show(XmlModel.GetLanguage("family_bossRule").Replace("\\n", "\n"), XmlModel.GetLanguage("family_bossRuleTitle"));
	}

	/// <summary>
	/// A free summon (Free_call == 1) goes straight out as "callBoss". Otherwise, when
	/// isGoldFamilyBoss is set, a confirm dialog comes first and the gold check of 500 runs only
	/// after the player confirms with result 1. Without that setting the check runs at once. When
	/// gold is short, confirming the pay prompt hides modules, opens "Pay" and closes this popup.
	/// </summary>
	private void OnClickStart()
	{
		AudioManager.PlayButtonSound();
		if (mData.Free_call == 1)
		{
			eventHandler("callBoss", null);
		}
		else if (SettingConfig.isGoldFamilyBoss)
		{
			GoldAlert.Show(SettingConfig.isGoldFamilyBoss, XmlModel.GetLanguage("family_bossCostHint"), XmlModel.GetLanguage("family_hint"), 3, null, delegate(int args)
			{
				if (args == 1)
				{
					if (GlobalModel.GetUser().gold >= 500)
					{
						eventHandler("callBoss", null);
					}
					else
					{
						Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
						{
							if (Detail == 1)
							{
								ModuleManager.Hide();
								ModuleManager.Show("Pay", false);
								Close();
							}
						});
						alert.LabelYes = XmlModel.GetLanguage("under_pay");
					}
				}
			});
		}
		else if (GlobalModel.GetUser().gold >= 500)
		{
			eventHandler("callBoss", null);
		}
		else
		{
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
			{
				if (Detail == 1)
				{
					ModuleManager.Hide();
					ModuleManager.Show("Pay", false);
					Close();
				}
			});
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}
	}

	private void Buy(int args)
	{
		if (args == 1)
		{
			eventHandler("callBoss", null);
		}
	}

	private void OnClickGold()
	{
		AudioManager.PlayButtonSound();
		Inspire();
	}

	private void OnClickDiamond()
	{
		AudioManager.PlayButtonSound();
		Inspire(2);
	}

	/// <summary>
	/// Type 1 sends "gold" at once with no dialog. Type 2 needs user gold of at least 10 before
	/// showing a confirm dialog that routes to InspireByDiamond. Unlike OnClickStart, the pay
	/// prompt here leaves this popup open.
	/// </summary>
	private void Inspire(int type = 1)
	{
		if (type == 1)
		{
			InspireByGold(1);
		}
		else if (GlobalModel.GetUser().gold >= 10)
		{
			Alert.Show(XmlModel.GetLanguage("family_bossInspireDiamond"), string.Empty, 3, null, InspireByDiamond);
		}
		else
		{
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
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

	private void InspireByGold(int args)
	{
		if (args == 1)
		{
			eventHandler("gold", null);
		}
	}

	private void InspireByDiamond(int args)
	{
		if (args == 1)
		{
			eventHandler("diamond", null);
		}
	}

	private void OnClickRank()
	{
		AudioManager.PlayButtonSound();
		eventHandler("openRank", null);
	}

	private void OnClickAuto()
	{
		AudioManager.PlayButtonSound();
		ChangeAuto();
	}

	/// <summary>
	/// Toggles between 0 and 1 and relabels the button; any other value is left as is. It always
	/// restarts the attack timer, so switching to auto fires a fight as soon as Cold_time is at or
	/// below 0.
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

	/// <summary>
	/// With the cooldown over, only manual mode fights here, because in auto mode UpdateAttackTimer
	/// starts the fight. During a cooldown the clearing price rises with Clean_proc: 0 gives 10, 1
	/// gives 20, 3 gives 40, and anything above 3 is capped at 50.
	/// </summary>
	private void OnClickAttack()
	{
		AudioManager.PlayButtonSound();
		if (mData.Cold_time <= 0)
		{
			if (Auto_attack == 0)
			{
				mBattleModel.RequestBattleFight("familyboss", null, true, true);
			}
		}
		else if (mData.Clean_proc > 3)
		{
			CheckIfDiamond(50);
		}
		else
		{
			CheckIfDiamond(10 * (mData.Clean_proc + 1));
		}
	}

	/// <summary>
	/// gold is the price from OnClickAttack. The flow mirrors OnClickStart: an optional confirm
	/// dialog when isGoldFamilyBossReverse is set, then the balance check, then BuyLive(1) or a pay
	/// prompt that keeps this popup open.
	/// </summary>
	private void CheckIfDiamond(int gold)
	{
		if (SettingConfig.isGoldFamilyBossReverse)
		{
			GoldAlert.Show(SettingConfig.isGoldFamilyBossReverse, string.Format(XmlModel.GetLanguage("family_bossBuyLive"), gold), string.Empty, 3, null, delegate(int args)
			{
				if (args == 1)
				{
					if (GlobalModel.GetUser().gold >= gold)
					{
						BuyLive(1);
					}
					else
					{
						Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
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
			});
		}
		else if (GlobalModel.GetUser().gold >= gold)
		{
			BuyLive(1);
		}
		else
		{
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int Detail)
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

	/// <summary>
	/// If the cooldown has already run out by the time of confirmation, it fights directly.
	/// Otherwise it sends "buyLive", and BuyLiveSuccess starts the fight when "buyBossLive"
	/// arrives. The last fight argument is true in manual mode and false in auto mode, in both
	/// places.
	/// </summary>
	private void BuyLive(int args)
	{
		if (args == 1)
		{
			if (Auto_attack == 1)
			{
				if (mData.Cold_time <= 0)
				{
					mBattleModel.RequestBattleFight("familyboss", null, true, false);
				}
				else
				{
					eventHandler("buyLive", null);
				}
			}
			else if (mData.Cold_time <= 0)
			{
				mBattleModel.RequestBattleFight("familyboss", null, true, true);
			}
			else
			{
				eventHandler("buyLive", null);
			}
		}
	}

	protected override void CommitData()
	{
		if (mData == null)
		{
			return;
		}
		// Both timers are removed before any branch so that repeated redraws never stack duplicate
		// handlers.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
		// Open_flag 1 means the fight is running: the started panel shows and both countdowns
		// begin.
		if (mData.Open_flag == 1)
		{
			bottomNotAt.SetActive(false);
			bottomStart.SetActive(true);
			startEndTime();
			startAttackTime();
			// Self_hurt index 2 holds the rank and index 1 the player's damage.
			mLblRank.text = mData.Self_hurt[2].ToString();
			// The percentage is truncated by the int cast. For example, 2500 damage of 10000 gives
			// 25, shown as "2,500(25%)", and 0.9% shows as 0%.
			float hurtPercent = (float)mData.Self_hurt[1] / (float)mData.Max_boss_hp * 100f;
			mLblHurtNum.text = mData.Self_hurt[1].ToString("N0") + "(" + ((int)hurtPercent).ToString() + "%)";
			mLblAttackNum.text = "+" + mData.Ht_add + "%";
			mBtnRank.transform.localPosition = new Vector3(131f, -246f);
		}
		else
		{
			bottomNotAt.SetActive(true);
			bottomStart.SetActive(false);
			// A free summon hides the cost line and centers the summon text; otherwise the text
			// moves up 18 to make room for the cost.
			if (mData.Free_call == 1)
			{
				mLblStartCost.gameObject.SetActive(false);
				mLblStart.transform.localPosition = Vector3.zero;
			}
			else
			{
				mLblStartCost.gameObject.SetActive(true);
				mLblStart.transform.localPosition = new Vector3(0f, 18f);
			}
			// Auto mode is switched off whenever the boss is not running.
			if (Auto_attack == 1)
			{
				ChangeAuto();
			}
			mBtnRank.transform.localPosition = new Vector3(192f, -230f);
		}
		mProHP.value = (float)mData.Boss_hp / (float)mData.Max_boss_hp;
		mLblHP.text = mData.Boss_hp + "/" + mData.Max_boss_hp;
	}

	private void startEndTime()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateEndTimer, 1f);
	}

	/// <summary>
	/// Each tick re-enables the four action colliders. At zero the timer removes itself, disables
	/// them and ends auto mode. Only a later CommitData with Open_flag 1 restarts this timer.
	/// </summary>
	private void UpdateEndTimer()
	{
		if (mData.Left_time > 0)
		{
			mData.Left_time--;
			mLblEndTime.text = TimeHelper.GetString(mData.Left_time);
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
		}
	}

	private void startAttackTime()
	{
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateAttackTimer, 1f);
	}

	/// <summary>
	/// Removes itself once the cooldown reaches 0, so it acts at most once per start; ChangeAuto or
	/// CommitData restarts it. For example, Cold_time 3 shows 2, 1 and 0 over three ticks, and the
	/// fourth tick fights (in auto mode) or hides the countdown.
	/// </summary>
	private void UpdateAttackTimer()
	{
		if (mData.Cold_time <= 0)
		{
			if (Auto_attack == 1)
			{
				mBattleModel.RequestBattleFight("familyboss", null, true, false);
			}
			else
			{
				timeAttack.SetActive(false);
			}
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
			mLblAttackBtn.text = XmlModel.GetLanguage("worldboss_bossAttack");
		}
		else
		{
			mData.Cold_time--;
			timeAttack.SetActive(true);
			mLblAutoTime.text = mData.Cold_time.ToString();
			mLblAttackBtn.text = XmlModel.GetLanguage("family_bossAttack").Replace("\\n", "\n");
		}
	}

	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(base.gameObject, true, true, parent);
	}

	/// <summary>
	/// Stops both timers before removal so no tick runs against a removed popup.
	/// </summary>
	private void Close()
	{
		AudioManager.PlayCloseSound();
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
		eventHandler = null;
		mInstance = null;
		PopupManager.RemovePopup(base.gameObject, true);
	}

	/// <summary>
	/// An existing instance is reused, so repeated calls only swap the data and the handler.
	/// </summary>
	public static void Show(BossValue val, TypeEventHandler handler = null, Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject original = AssetManager.LoadAtModule("FamilyBossPopup", "Family");
			GameObject popupObject = UnityEngine.Object.Instantiate(original);
			mInstance = popupObject.GetComponent<FamilyBossPopup>();
			mInstance.Open(parent);
		}
		mInstance.mData = val;
		mInstance.eventHandler = handler;
		mInstance.InvalidNow();
	}

	/// <summary>
	/// A hit whose NickName equals the current user's nickname also sends "reset" to the handler.
	/// </summary>
	private void ShowHurt(object data)
	{
		BossBloodValue bossBloodValue = data as BossBloodValue;
		mInstance.setHurt(bossBloodValue);
		if (bossBloodValue.NickName == GlobalModel.GetUser().nickname)
		{
			mInstance.eventHandler("reset", null);
		}
	}

	/// <summary>
	/// Status 0 forces an empty bar whatever Hp says. Each hit spawns a red damage number at a
	/// random spot within about 200 horizontally and 135 vertically of ShowPanel, with the
	/// attacker's name 38 units below it.
	/// </summary>
	private void setHurt(BossBloodValue val)
	{
		if (val.Status == 0)
		{
			mProHP.value = 0f;
			mLblHP.text = "0/" + mData.Max_boss_hp;
		}
		else
		{
			mProHP.value = (float)val.Hp / (float)mData.Max_boss_hp;
			mLblHP.text = val.Hp + "/" + mData.Max_boss_hp;
		}
		int x = NGUITools.RandomRange(-200, 200);
		int y = NGUITools.RandomRange(-135, 135);
		GameObject hurtObject = UnityEngine.Object.Instantiate(mLabelPrefab);
		hurtObject.transform.parent = showHurtTrans;
		hurtObject.transform.localScale = Vector3.one;
		hurtObject.transform.localPosition = new Vector3(x, y);
		string hurtText = "-" + val.Kill_hp;
		UIBattleLabel hurtLabel = hurtObject.GetComponent<UIBattleLabel>();
		hurtLabel.label.color = new Color(1f, 0f, 0f);
		hurtLabel.label.text = hurtText;
		hurtLabel.StartTween(1f, 1f);
		GameObject nameObject = UnityEngine.Object.Instantiate(mLabelPrefab);
		nameObject.transform.parent = showHurtTrans;
		nameObject.transform.localScale = Vector3.one;
		nameObject.transform.localPosition = new Vector3(x, (float)y - 38f);
		UIBattleLabel nameLabel = nameObject.GetComponent<UIBattleLabel>();
		nameLabel.label.color = new Color(1f, 0f, 0f);
		nameLabel.label.text = val.NickName;
		nameLabel.StartTweenNor(1f);
	}

	private void CallBoss(object data)
	{
		if (Auto_attack == 1)
		{
			ChangeAuto();
		}
	}

	private void RefreshBossData(object data)
	{
		mData = (data as BossValue);
		InvalidNow();
	}

	private void OpenBossRank(object data)
	{
		FamilyBossRankPopup.Show(data as FamilyBossTopListValue);
	}

	private void ShowBossEnd(object data)
	{
		// The end popup appears only if the player dealt damage (Self_hurt[1] greater than 0).
		if (mData.Self_hurt[1] > 0)
		{
			WorldBossEndPopup.Show(data as BossEndRewardValue, null, base.gameObject.transform);
		}
	}

	private void BuyLiveSuccess(object data)
	{
		if (Auto_attack == 0)
		{
			mBattleModel.RequestBattleFight("familyboss", null, true, true);
		}
		else if (Auto_attack == 1)
		{
			mBattleModel.RequestBattleFight("familyboss", null, true, false);
		}
	}

	/// <summary>
	/// After each finished battle the boss data is requested again from the family model.
	/// </summary>
	private void FinishAttack(object data)
	{
		mModel.RequestOpenBoss();
	}

	public static void Hide()
	{
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}

	/// <summary>
	/// The null checks cover a destroy that happens before Start has fetched the models.
	/// </summary>
	protected void OnDestroy()
	{
		if (mModel != null)
		{
			mModel.RemoveObserver("refreshBossData", RefreshBossData);
			mModel.RemoveObserver("openBossRank", OpenBossRank);
			mModel.RemoveObserver("showBossHurt", ShowHurt);
			mModel.RemoveObserver("showBossEnd", ShowBossEnd);
			mModel.RemoveObserver("buyBossLive", BuyLiveSuccess);
		}
		if (mBattleModel != null)
		{
			mBattleModel.RemoveObserver("Finish", FinishAttack);
		}
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateEndTimer);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateAttackTimer);
	}
}
