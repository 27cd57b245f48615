/*
 * Drives a building detail tab: it shows a building's current and next-level info, runs its
 * upgrade cooldown countdown, and offers free, paid or family-assisted speed-ups. Start registers
 * model observers and asks for map strength; OnGetStengthtSucceed sums that strength and leads to
 * RefreshShowDesc, which rebuilds the info panels and, if the building's queue entry is in the
 * cold list, starts the countdown. UpdateColdTimer then ticks mTime down and picks the clear
 * button's label and sprite via SetQuickType. CheckHasGoldToClear later reads that label text to
 * decide which speed-up to start. Upgrade results come back through UpdateCallBack, which
 * refreshes the view and hides the module.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildDecsController : TabView
{
	private UISprite mBody;

	private UIBuildInfoItemRenderer mNowInfo;

	private UIBuildInfoItemRenderer mFutureInfo;

	private UIButton mBtnUp;

	private UILabel mLblUp;

	private UIButton mBtnClear;

	private UIProgressBar mTimeBar;

	private UILabel mLbTime;

	/// <summary>
	/// Remaining cooldown count for the open building's queue entry; decremented once per timer
	/// tick and compared against 300 to choose free versus paid speed-up.
	/// </summary>
	private int mTime;

	/// <summary>
	/// Full cooldown length used as the progress bar denominator; set from GetBuildMaxTime whenever
	/// a matching queue entry is found.
	/// </summary>
	private int mMaxTime;

	private UILabel mLblLevel;

	private UILabel mLblDecs;

	private UILabel mLbClearPrice;

	/// <summary>
	/// Resource amount accrued so far for House or Farm modules, reset to 0 by OnCollection.
	/// </summary>
	private float mCurNum;

	private float mRate;

	private GameObject mGoUpgradeCost;

	private BuildDecsUpgradeController mBuildDecsUpgradeController;

	private BuildingValue mBuildData;

	private CityModel mCityModel;

	private GameObject mBuildInfo;

	private GameObject mNeedPanel;

	private GlobalModel mGlobalModel;

	private FamilyModel mFamilyModel;

	private BigMapModel mBigMapModel;

	private TownAllTechSpeedValue[] mStengthValue;

	/// <summary>
	/// Sum of every num in mapStrength.bt, passed as stength to both BuildInfoData panels.
	/// </summary>
	private int mNowStengthValue;

	/// <summary>
	/// Copy of the queue entry's quick flag; a value of 1 lets SetQuickType offer family help when
	/// the user has a family.
	/// </summary>
	private int mQuick;

	/// <summary>
	/// Queue id of the matching cold-list entry, sent with the family assist request.
	/// </summary>
	private int mTid;

	protected override void Start()
	{
		base.Start();
		this.mCityModel = ModelManager.GetModel<CityModel>();
		this.mCityModel.AddObserver("GetBuildInfo", new NotificationObserver(this.RefreshShowDesc));
		this.mCityModel.AddObserver("CollectionProc", new NotificationObserver(this.OnCollection));
		this.mCityModel.AddObserver("UpGradeBuild", new NotificationObserver(this.UpdateCallBack));
		this.mCityModel.AddObserver("Speedqueue", new NotificationObserver(this.OnClearTime));
		this.mCityModel.AddObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", new NotificationObserver(this.OnGetStengthtSucceed));
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		this.mGlobalModel.AddObserver("FastClearCD", new NotificationObserver(this.OnFastClearCD));
		this.mFamilyModel = ModelManager.GetModel<FamilyModel>();
		this.mFamilyModel.AddObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", new NotificationObserver(this.GetSendFamilyAssistSucceed));
		this.mBigMapModel = ModelManager.GetModel<BigMapModel>();
		this.mBody = UnityHelper.GetSprite(base.transform, "Build/Sprite");
		this.mBuildInfo = UnityHelper.GetObject(base.transform, "Info");
		this.mNowInfo = UnityHelper.Get<UIBuildInfoItemRenderer>(base.transform, "Info/NowInfo");
		this.mFutureInfo = UnityHelper.Get<UIBuildInfoItemRenderer>(base.transform, "Info/FutureInfo");
		this.mNeedPanel = UnityHelper.GetObject(this.mNowInfo.transform, "Need");
		this.mBtnUp = UnityHelper.GetButton(base.transform, "Build/btnUpGrade");
		// Opens the upgrade cost panel unless no info data is loaded yet or the level already
		// reaches the cap parsed from the "city_home_max_level" language entry.
		EventDelegate.Add(this.mBtnUp.onClick, delegate()
		{
			AudioManager.PlayButtonSound();
			if (this.mNowInfo.Data == null)
			{
				return;
			}
			if ((this.mNowInfo.Data as BuildInfoData).level >= int.Parse(XmlModel.GetLanguage("city_home_max_level")))
			{
				LabelAlert.Show(XmlModel.GetLanguage("city_chaoguozuigaoji"), null, 1.5f, 888);
				return;
			}
			this.mGoUpgradeCost.SetActive(true);
			this.mBuildDecsUpgradeController.Data = (this.mNowInfo.Data as BuildInfoData);
		});
		this.mLblUp = UnityHelper.GetLabel(this.mBtnUp, "Label");
		this.mBtnClear = UnityHelper.GetButton(base.transform, "Build/btnClear");
		EventDelegate.Add(this.mBtnClear.onClick, delegate()
		{
			this.OnClearCD();
		});
		UnityHelper.GetLabel(this.mBtnClear.transform, "Label").text = XmlModel.GetLanguage("camp_clearcd");
		this.mLbClearPrice = UnityHelper.GetLabel(this.mBtnClear.transform, "lbSpeedUp");
		this.mTimeBar = UnityHelper.GetObject(base.transform, "Build/BuildTime").GetComponent<UIProgressBar>();
		this.mLbTime = UnityHelper.GetLabel(this.mTimeBar.transform, "Label");
		this.mLblLevel = UnityHelper.GetLabel(base.transform, "Build/level");
		this.mLblDecs = UnityHelper.GetLabel(base.transform, "Build/Desc/Label");
		// Cached here and re-read by RefreshShowDesc on every refresh, so later code sees the
		// latest building data.
		this.mBuildData = this.mCityModel.GetBuildDataById(this.mCityModel.openBuildID);
		this.mGoUpgradeCost = UnityHelper.GetObject(base.transform, "UpgradeCost");
		this.mBuildDecsUpgradeController = this.mGoUpgradeCost.GetComponent<BuildDecsUpgradeController>();
		// The upgrade cost panel reports its confirm and close actions back through EventHanler.
		this.mBuildDecsUpgradeController.Handler = new TypeEventHandler(this.EventHanler);
		// No info is drawn yet; the OnGetStengthtSucceed observer registered above computes the
		// strength sum, starts the first refresh and plays the slide-in animation.
		this.mCityModel.DoGetTownMapStengtht();
		Config.IsInModule = true;
	}

	protected override void OnDestroy()
	{
		if (this.mCityModel != null)
		{
			this.mCityModel.RemoveObserver("GetBuildInfo", new NotificationObserver(this.RefreshShowDesc));
			this.mCityModel.RemoveObserver("CollectionProc", new NotificationObserver(this.OnCollection));
			this.mCityModel.RemoveObserver("UpGradeBuild", new NotificationObserver(this.UpdateCallBack));
			this.mCityModel.RemoveObserver("Speedqueue", new NotificationObserver(this.OnClearTime));
			this.mCityModel.RemoveObserver("GET_TOWN_MAP_STENGTHT_SUCCEED", new NotificationObserver(this.OnGetStengthtSucceed));
		}
		if (this.mGlobalModel != null)
		{
			this.mGlobalModel.RemoveObserver("FastClearCD", new NotificationObserver(this.OnFastClearCD));
		}
		if (this.mFamilyModel != null)
		{
			this.mFamilyModel.RemoveObserver("GET_SEND_FAMILY_ASSIST_SUCCEED", new NotificationObserver(this.GetSendFamilyAssistSucceed));
			this.mFamilyModel = null;
		}
		if (this.mBigMapModel != null)
		{
			this.mBigMapModel = null;
		}
		// Stops the countdown so the update manager no longer calls into this view after it is
		// destroyed.
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateColdTimer));
		// Pairs with Start setting the flag to true.
		Config.IsInModule = false;
	}

	/// <summary>
	/// Ignored while the upgrade cost panel is open. Otherwise, for the cold-list entry whose qid
	/// matches the assisted queue id, it clears the quick flag both in the cache and locally so the
	/// button stops offering family help.
	/// </summary>
	private void GetSendFamilyAssistSucceed(object data)
	{
		if (this.mBuildDecsUpgradeController.gameObject.activeSelf)
		{
			return;
		}
		int queueId = (int)data;
		if (this.mCityModel.buildsCache != null && this.mCityModel.buildsCache.coldlist != null)
		{
			foreach (ColdListValue coldListValue in this.mCityModel.buildsCache.coldlist)
			{
				if (coldListValue.qid == queueId)
				{
					coldListValue.quick = 0;
					this.mQuick = 0;
					this.SetQuickType(this.mQuick);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds mNowStengthValue from scratch, e.g. bt nums 3, 5 and 2 give 10. House and Farm
	/// modules fetch fresh building info, with RefreshShowDesc expected to run from the
	/// GetBuildInfo observer; other modules refresh directly.
	/// </summary>
	private void OnGetStengthtSucceed(object data)
	{
		this.mStengthValue = null;
		this.mNowStengthValue = 0;
		this.mStengthValue = this.mCityModel.mapStrength.bt;
		if (this.mStengthValue != null)
		{
			TownAllTechSpeedValue[] speedValues = this.mStengthValue;
			for (int i = 0; i < speedValues.Length; i++)
			{
				TownAllTechSpeedValue townAllTechSpeedValue = speedValues[i];
				this.mNowStengthValue += townAllTechSpeedValue.num;
			}
		}
		if (ModuleManager.Current.name.Contains("House") || ModuleManager.Current.name == "Farm")
		{
			this.mCityModel.RequsetBuildingInfo(true);
		}
		else
		{
			this.RefreshShowDesc(null);
		}
		this.PlayAnimation();
	}

	/// <summary>
	/// Only the Storage building gets real help data, the warehouse row for the next level (clv +
	/// 1); any other building passes a default XmlWarehouse.
	/// </summary>
	private void OnClickQuestion()
	{
		XmlWarehouse data = new XmlWarehouse();
		if (this.mCityModel.GetXmlById(this.mCityModel.openBuildID).key == "Storage")
		{
			data = XmlModel.Get<XmlWarehouse>(this.mBuildData.clv + 1);
		}
		BuildQuestionPopup.Show(data);
	}

	/// <summary>
	/// Slides the Info panel to (-175, 4, 0) over 0.4.
	/// </summary>
	private void PlayAnimation()
	{
		TweenPosition tweenPosition = TweenPosition.Begin(this.mBuildInfo, 0.4f, new Vector3(-175f, 4f, 0f));
		tweenPosition.RemoveOnFinished(null);
	}

	/// <summary>
	/// Handles a finished upgrade request. The open building's queue entry is marked quick = 1, and
	/// the notice text uses the prosperity gain of the building named by lastUpGradeBuildID.
	/// </summary>
	private void UpdateCallBack(object data)
	{
		if (this.mCityModel.buildsCache.coldlist != null)
		{
			foreach (ColdListValue coldListValue in this.mCityModel.buildsCache.coldlist)
			{
				if (coldListValue.qid == this.mBuildData.bid)
				{
					coldListValue.quick = 1;
				}
			}
		}
		GameObject panel = UnityHelper.GetObject(base.transform, "Panel");
		// The alert, effect and reward use lastUpGradeBuildID, while the queue lookup above uses
		// mBuildData.bid.
		XmlBuild xmlById = this.mCityModel.GetXmlById(this.mCityModel.lastUpGradeBuildID);
		TextAlert.Show(XmlModel.GetLanguage("city_gradeup") + "\n" + XmlModel.GetLanguage("city_frdzengjia") + this.GetBuildBoom(xmlById.key, 1), Color.green, 45, null);
		this.RefreshShowDesc(null);
		this.mGoUpgradeCost.SetActive(false);
		UIHomeBuild buildByName = HomeController.GetBuildByName(xmlById.key);
		if (buildByName != null)
		{
			// The level-up effect waits 0.3 before playing, while the home view moves to the
			// building at once.
			UIDelayCall.Begin(buildByName.gameObject, 0.3f, delegate()
			{
				buildByName.ShowLevelUpEffect();
			});
			HomeController.MoveToBuild(xmlById.key);
		}
		this.mCityModel.NotifyAnObserver("CityBuildUpgradeSucceed", null);
		// A positive gift value from lvup_gift adds a reward animation with bid 16 at the origin;
		// the module is hidden last, after the alert, refresh and animation have been started.
		if (this.GetBuildBoom(xmlById.key, 2) > 0)
		{
			List<Vector3> positions = new List<Vector3>();
			List<CommonRewardValue> rewards = new List<CommonRewardValue>();
			CommonRewardValue reward = new CommonRewardValue
			{
				bid = 16
			};
			rewards.Add(reward);
			positions.Add(Vector3.zero);
			RewardAnimationPopup.Show(rewards, positions);
		}
		ModuleManager.Hide();
	}

	/// <summary>
	/// Full redraw of the tab from CityModel state; it returns early if the open building has no
	/// data.
	/// </summary>
	private void RefreshShowDesc(object data = null)
	{
		this.mBuildData = this.mCityModel.GetBuildDataById(this.mCityModel.openBuildID);
		if (this.mBuildData == null)
		{
			return;
		}
		// Old effect rows are destroyed before the new Data is assigned below. Future rows are
		// only destroyed at indices that also exist in the now list.
		TownItemRender[] nowItems = UnityHelper.GetObject(this.mNowInfo.gameObject, "Effer").gameObject.GetComponentsInChildren<TownItemRender>(true);
		TownItemRender[] futureItems = UnityHelper.GetObject(this.mFutureInfo.gameObject, "Effer").gameObject.GetComponentsInChildren<TownItemRender>(true);
		if (nowItems.Length > 0)
		{
			int index;
			for (index = 0; index < nowItems.Length; index++)
			{
				UnityEngine.Object.Destroy(nowItems[index].gameObject);
				if (index < futureItems.Length)
				{
					UnityEngine.Object.Destroy(futureItems[index].gameObject);
				}
			}
		}
		// Starts from the upgrade view; StartColdTime switches to the timer view only if the
		// building has a cooldown entry.
		this.SwitchTime(false);
		// Summed fresh from mapStrength here, unlike mNowStengthValue, so the max time reflects
		// the current map strength.
		int totalStrength = 0;
		if (this.mCityModel.mapStrength != null)
		{
			TownAllTechSpeedValue[] speedValues = this.mCityModel.mapStrength.bt;
			if (speedValues != null)
			{
				for (int i = 0; i < speedValues.Length; i++)
				{
					TownAllTechSpeedValue townAllTechSpeedValue = speedValues[i];
					totalStrength += townAllTechSpeedValue.num;
				}
			}
		}
		if (this.mCityModel.buildsCache != null && this.mCityModel.buildsCache.coldlist != null)
		{
			foreach (ColdListValue current in this.mCityModel.buildsCache.coldlist)
			{
				if (current.qid == this.mBuildData.bid)
				{
					// Max time is looked up for the previous level (clv - 1), which is the upgrade
					// the cooldown belongs to.
					this.mMaxTime = this.mCityModel.GetBuildMaxTime(this.mBuildData.bid, this.mBuildData.clv - 1, totalStrength);
					this.mTime = current.ctime;
					this.mQuick = current.quick;
					this.mTid = current.qid;
					// Sets the initial button state; UpdateColdTimer, called right after from
					// StartColdTime, repeats this choice every tick.
					if (this.mTime > 300)
					{
						this.mBtnClear.normalSprite = "btn_green_45";
						this.mLbClearPrice.text = XmlModel.GetLanguage("city_jiasuwancheng");
					}
					else
					{
						this.mBtnClear.normalSprite = "btn_purple_45";
						this.mLbClearPrice.text = XmlModel.GetLanguage("city_mianfeijiasu");
					}
					this.StartColdTime();
					break;
				}
			}
		}
		XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(this.mCityModel.openBuildID);
		this.mLblUp.text = ((this.mBuildData.clv < Config.MaxLevel) ? XmlModel.GetLanguage("camp_up") : "MAX");
		this.mBody.spriteName = xmlBuild.GetSpriteByLevel(this.mBuildData.clv);
		// The building sprite is scaled by 1.4 only when the parent object's name contains "Town".
		this.mBody.transform.localScale = ((base.transform.parent.name.Contains("Town") == false) ? Vector3.one : new Vector3(1.4f, 1.4f, 1f));
		this.mLblLevel.text = this.mBuildData.clv.ToString();
		this.mLblDecs.text = xmlBuild.desc;
		// Without a current module the labels are set but the info panels and accrual values are
		// left unchanged.
		if (ModuleManager.Current == null)
		{
			return;
		}
		this.mNowInfo.Data = new BuildInfoData
		{
			level = this.mBuildData.clv,
			module = this.mCityModel.GetXmlById(this.mCityModel.openBuildID).key,
			isNext = false,
			stength = this.mNowStengthValue
		};
		this.mFutureInfo.Data = new BuildInfoData
		{
			level = this.mBuildData.clv + 1,
			module = this.mCityModel.GetXmlById(this.mCityModel.openBuildID).key,
			isNext = true,
			stength = this.mNowStengthValue
		};
		if (ModuleManager.Current.name.Contains("House"))
		{
			// Accrued amount is stored money plus elapsed ticks times rate, e.g. money 50, ptime
			// 100, ticks 160, rate 2 gives 50 + 60 * 2 = 170.
			XmlResidence xmlResidence = XmlModel.Get<XmlResidence>(this.mBuildData.clv);
			this.mRate = xmlResidence.gold_output_seconds;
			this.mCurNum = this.mBuildData.money + (TimeHelper.ticks - this.mBuildData.ptime) * this.mRate;
		}
		if (this.mCityModel.openBuildID == this.mCityModel.GetXmlByName("Farm").id)
		{
			XmlFarm xmlFarm = XmlModel.Get<XmlFarm>(this.mBuildData.clv);
			this.mRate = xmlFarm.grain_second;
			this.mCurNum = this.mBuildData.money + (TimeHelper.ticks - this.mBuildData.ptime) * this.mRate;
		}
	}

	private void OnClearCD()
	{
		AudioManager.PlayButtonSound();
		this.CheckHasGoldToClear(this.mCityModel.openBuildID, this.mTime);
	}

	/// <summary>
	/// Chooses the speed-up action. With more than 300 left and quick == 1, the clear label's
	/// current text picks family help or the paid popup; otherwise 300 or less sends a free
	/// speed-up request, and anything above opens the paid popup.
	/// </summary>
	private void CheckHasGoldToClear(int qid, int mColdTime)
	{
		if (this.mTime > 300 && this.mQuick == 1)
		{
			// The label text serves as state here, so it has to match what SetQuickType or
			// UpdateColdTimer last wrote.
			if (this.mLbClearPrice.text == XmlModel.GetLanguage("city_queue_help"))
			{
				if (GlobalModel.GetUser().family_id == 0)
				{
					LabelAlert.Show(XmlModel.GetLanguage("city_wujiazu"), null, 1.5f, 888);
					// With no family, the label is switched away from the help text so the next
					// click takes the paid path.
					this.SetQuickType(0);
				}
				else
				{
					this.mFamilyModel.DoSendFamilyAssist(1, 0, this.mTid);
				}
			}
			else if (this.mLbClearPrice.text == XmlModel.GetLanguage("city_jiasuwancheng"))
			{
				XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(this.mCityModel.openBuildID);
				FastPopup.Show(this.mTime, xmlBuild.name, this.mBuildData.clv, 300, true, EFastType.Normal);
			}
		}
		else if (mColdTime <= 300)
		{
			this.mCityModel.RequestSpeedqueue(qid, 1, 0, 0, 0, 1);
		}
		else
		{
			XmlBuild xmlBuild = XmlModel.Get<XmlBuild>(this.mCityModel.openBuildID);
			FastPopup.Show(this.mTime, xmlBuild.name, this.mBuildData.clv, 300, true, EFastType.Normal);
		}
	}

	/// <summary>
	/// Acts only while this tab is visible and the upgrade cost panel is closed. It forwards the
	/// item id, count and buy flag from the fast popup to the speed-up request, with a last
	/// argument of 0 instead of the free path's 1.
	/// </summary>
	private void OnFastClearCD(object obj)
	{
		if (this.mBuildDecsUpgradeController.gameObject.activeSelf)
		{
			return;
		}
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		SFastClearCD sFastClearCD = (SFastClearCD)obj;
		if (base.gameObject.activeInHierarchy)
		{
			this.mCityModel.RequestSpeedqueue(this.mCityModel.openBuildID, 1, sFastClearCD.itemID, sFastClearCD.number, sFastClearCD.buyFlag, 0);
		}
	}

	/// <summary>
	/// When SettingConfig.isGoldBuildCD is set, the cost in mFutureInfo.diamond is confirmed first;
	/// choosing 1 in the dialog continues to the gold check.
	/// </summary>
	private void OnFastUpGrade()
	{
		if (SettingConfig.isGoldBuildCD)
		{
			Alert.Show(string.Format(XmlModel.GetLanguage("city_fastupgrade"), this.mFutureInfo.diamond), string.Empty, 3, null, delegate(int deila)
			{
				if (deila == 1)
				{
					this.CheckHasGoldToFastUp();
				}
			}, null, null, false);
		}
		else
		{
			this.CheckHasGoldToFastUp();
		}
	}

	private void CheckHasGoldToFastUp()
	{
		// The upgrade request uses a second argument of 1 here, while the normal upgrade from
		// EventHanler uses 0. Without enough gold the user is offered the Pay module instead.
		if (GlobalModel.GetUser().gold >= int.Parse(this.mFutureInfo.diamond))
		{
			this.mCityModel.RequsetUpGradeBuilding(this.mCityModel.openBuildID, 1);
		}
		else
		{
			Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
			{
				if (detail == 1)
				{
					ModuleManager.Show("Pay", false);
				}
			}, null, null, false);
			alert.LabelYes = XmlModel.GetLanguage("under_pay");
		}
	}

	private void OnCollection(object data)
	{
		this.mCurNum = 0f;
	}

	private void OnTimeUp(string type, object data)
	{
		if (type == "Delete")
		{
			this.SwitchTime(false);
		}
	}

	/// <summary>
	/// Runs after a speed-up response. It reloads the remaining time from the cold list, pushes it
	/// to any open fast popup and restarts the countdown. If no entry matches, the view stays in
	/// upgrade mode.
	/// </summary>
	private void OnClearTime(object data)
	{
		if (this.mBuildDecsUpgradeController.gameObject.activeSelf)
		{
			return;
		}
		this.SwitchTime(false);
		if (this.mCityModel.buildsCache != null && this.mCityModel.buildsCache.coldlist != null)
		{
			foreach (ColdListValue coldListValue in this.mCityModel.buildsCache.coldlist)
			{
				if (coldListValue.qid == this.mBuildData.bid)
				{
					// Passes 0 as strength, unlike RefreshShowDesc, which passes the summed map
					// strength.
					this.mMaxTime = this.mCityModel.GetBuildMaxTime(this.mBuildData.bid, this.mBuildData.clv - 1, 0);
					this.mTime = coldListValue.ctime;
					this.mGlobalModel.NotifyAnObserver("UpdateFastPopup", this.mTime);
					this.StartColdTime();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Toggles between the timer view and the upgrade view. The upgrade button and need panel stay
	/// hidden once clv reaches Config.MaxLevel, even when no timer is shown.
	/// </summary>
	private void SwitchTime(bool isShowTime)
	{
		this.mNeedPanel.SetActive(!isShowTime && this.mBuildData.clv < Config.MaxLevel);
		this.mBtnUp.gameObject.SetActive(!isShowTime && this.mBuildData.clv < Config.MaxLevel);
		this.mBtnClear.gameObject.SetActive(isShowTime);
		this.mTimeBar.gameObject.SetActive(isShowTime);
	}

	/// <summary>
	/// The remove before add keeps a single timer registration when the countdown is restarted. The
	/// immediate UpdateColdTimer call refreshes the display at once, and it also consumes one unit
	/// of mTime.
	/// </summary>
	private void StartColdTime()
	{
		if (this.mTime > 0)
		{
			this.mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
		}
		this.SwitchTime(true);
		UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateColdTimer));
		UpdateManager.GetInstance().AddTimerHandler(new VoidEventHandler(this.UpdateColdTimer), 1f, -1);
		this.UpdateColdTimer();
	}

	/// <summary>
	/// Progress is the elapsed share, e.g. mMaxTime 600 and mTime 150 give (600 - 150) / 600 =
	/// 0.75. At 0 or below, the timer is removed and the view returns to upgrade mode.
	/// </summary>
	private void UpdateColdTimer()
	{
		this.mTime--;
		if (this.mTime > 300)
		{
			this.mBtnClear.normalSprite = "btn_green_45";
			this.mLbClearPrice.text = XmlModel.GetLanguage("city_jiasuwancheng");
		}
		else
		{
			this.mBtnClear.normalSprite = "btn_purple_45";
			this.mLbClearPrice.text = XmlModel.GetLanguage("city_mianfeijiasu");
		}
		if (this.mTime <= 0)
		{
			this.SwitchTime(false);
			UpdateManager.GetInstance().RemoveTimerHandler(new VoidEventHandler(this.UpdateColdTimer));
			this.mGlobalModel.NotifyAnObserver("UPDATE_UPGRADE_QUEUE", null);
			return;
		}
		// Above 86400 the day-style formatter is used; otherwise the hour-style one.
		if (this.mTime > 86400)
		{
			this.mLbTime.text = TimeHelper.GetStringAllDay(this.mTime);
		}
		else
		{
			this.mLbTime.text = TimeHelper.GetStringAllHour(this.mTime);
		}
		this.mTimeBar.value = (float)(this.mMaxTime - this.mTime) / (float)this.mMaxTime;
		// SetQuickType runs last, so its label and sprite win over the ones chosen at the top of
		// this method.
		this.SetQuickType(this.mQuick);
	}

	/// <summary>
	/// Example: mTime 400, quick 1 and family_id 7 give the help label with the orange sprite, and
	/// 300 or less gives the free label in purple. With more than 300 left and either quick not 1
	/// or no family, the label becomes paid speed-up in green.
	/// </summary>
	public void SetQuickType(int quick = 1)
	{
		if (this.mTime > 300 && quick == 1 && GlobalModel.GetUser().family_id > 0)
		{
			this.mLbClearPrice.text = XmlModel.GetLanguage("city_queue_help");
			this.mBtnClear.normalSprite = "btn_orange_45";
		}
		else if (this.mTime <= 300)
		{
			this.mLbClearPrice.text = XmlModel.GetLanguage("produtionCenter_mianfeijiasu");
			this.mBtnClear.normalSprite = "btn_purple_45";
		}
		else if (quick != 1 || GlobalModel.GetUser().family_id <= 0)
		{
			this.mLbClearPrice.text = XmlModel.GetLanguage("productionCenter_jiasuwancheng");
			this.mBtnClear.normalSprite = "btn_green_45";
		}
	}

	private void EventHanler(string type, object data)
	{
		if (type == "DoBuildDescUpgrade")
		{
			// Only the Town building at clv 14 checks buff 4 from the big map model. If that buff
			// has ctime > 0 and is_newer == 1, the upgrade is sent only after the user confirms
			// with 1.
			if (this.mBuildData != null && this.mBuildData.bid == this.mCityModel.GetXmlByName("Town").id && this.mBuildData.clv == 14)
			{
				BigMapBuffValue buffByID = this.mBigMapModel.GetBuffByID(4);
				if (buffByID != null && buffByID.ctime > 0 && buffByID.is_newer == 1)
				{
					Alert.Show(XmlModel.GetLanguage("city_shifouquxiaoxinshoudun"), XmlModel.GetLanguage("com_tips"), 2, null, delegate(int detail)
					{
						if (detail == 1)
						{
							this.mCityModel.RequsetUpGradeBuilding(this.mCityModel.openBuildID, 0);
						}
					}, null, null, false);
				}
				else
				{
					this.mCityModel.RequsetUpGradeBuilding(this.mCityModel.openBuildID, 0);
				}
			}
			else
			{
				this.mCityModel.RequsetUpGradeBuilding(this.mCityModel.openBuildID, 0);
			}
		}
		else if (type == "CloseBuildDescUpgrade")
		{
			this.mGoUpgradeCost.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the prosperity gain from the previous level to the current one (type 1), or the
	/// number after the first '_' in the current level's lvup_gift (any other type). For example,
	/// rows with 100 and 160 give 60, and a gift of "x_5" gives 5.
	/// </summary>
	public int GetBuildBoom(string module, int type = 1)
	{
		int boom = 0;
		int gift = 0;
		switch (module)
		{
		case "Camp":
		{
			// Missing rows are skipped: with no previous-level row the gain is the full current
			// value, and with no current row it is the previous value itself.
			XmlBarracks xmlBarracks = XmlModel.Get<XmlBarracks>(this.mCityModel.campLevel - 1);
			if (xmlBarracks != null)
			{
				boom = xmlBarracks.prosperity_value;
			}
			xmlBarracks = XmlModel.Get<XmlBarracks>(this.mCityModel.campLevel);
			if (xmlBarracks != null)
			{
				boom = xmlBarracks.prosperity_value - boom;
			}
			if (xmlBarracks != null)
			{
				gift = int.Parse(xmlBarracks.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "Town":
		{
			XmlCastle xmlCastle = XmlModel.Get<XmlCastle>(this.mCityModel.townLevel - 1);
			if (xmlCastle != null)
			{
				boom = xmlCastle.prosperity_value;
			}
			xmlCastle = XmlModel.Get<XmlCastle>(this.mCityModel.townLevel);
			if (xmlCastle != null)
			{
				boom = xmlCastle.prosperity_value - boom;
			}
			if (xmlCastle != null)
			{
				gift = int.Parse(xmlCastle.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "Storage":
		{
			XmlWarehouse xmlWarehouse = XmlModel.Get<XmlWarehouse>(this.mCityModel.storageLevel - 1);
			if (xmlWarehouse != null)
			{
				boom = xmlWarehouse.prosperity_value;
			}
			xmlWarehouse = XmlModel.Get<XmlWarehouse>(this.mCityModel.storageLevel);
			if (xmlWarehouse != null)
			{
				boom = xmlWarehouse.prosperity_value - boom;
			}
			if (xmlWarehouse != null)
			{
				gift = int.Parse(xmlWarehouse.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "House":
		case "House1":
		case "House2":
		case "House3":
		{
			// The House variants look up their own building data by module name, and both values
			// stay 0 when that building has no data.
			BuildingValue buildDataById = this.mCityModel.GetBuildDataById(this.mCityModel.GetXmlByName(module).id);
			if (buildDataById != null)
			{
				XmlResidence xmlResidence = XmlModel.Get<XmlResidence>(buildDataById.clv - 1);
				if (xmlResidence != null)
				{
					boom = xmlResidence.prosperity_value;
				}
				xmlResidence = XmlModel.Get<XmlResidence>(buildDataById.clv);
				if (xmlResidence != null)
				{
					boom = xmlResidence.prosperity_value - boom;
				}
				if (xmlResidence != null)
				{
					gift = int.Parse(xmlResidence.lvup_gift.Split(new char[]
					{
						'_'
					})[1]);
				}
			}
			break;
		}
		// Farm and Market rows are not parsed for lvup_gift, so their gift stays 0.
		case "Farm":
		{
			XmlFarm xmlFarm = XmlModel.Get<XmlFarm>(this.mCityModel.farmLevel - 1);
			if (xmlFarm != null)
			{
				boom = xmlFarm.prosperity_value;
			}
			xmlFarm = XmlModel.Get<XmlFarm>(this.mCityModel.farmLevel);
			if (xmlFarm != null)
			{
				boom = xmlFarm.prosperity_value - boom;
			}
			break;
		}
		case "Training":
		{
			XmlArena xmlArena = XmlModel.Get<XmlArena>(this.mCityModel.trainingLevel - 1);
			if (xmlArena != null)
			{
				boom = xmlArena.prosperity_value;
			}
			xmlArena = XmlModel.Get<XmlArena>(this.mCityModel.trainingLevel);
			if (xmlArena != null)
			{
				boom = xmlArena.prosperity_value - boom;
			}
			if (xmlArena != null)
			{
				gift = int.Parse(xmlArena.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "Meeting":
		{
			XmlMeeting xmlMeeting = XmlModel.Get<XmlMeeting>(this.mCityModel.meetingLevel - 1);
			if (xmlMeeting != null)
			{
				boom = xmlMeeting.prosperity_value;
			}
			xmlMeeting = XmlModel.Get<XmlMeeting>(this.mCityModel.meetingLevel);
			if (xmlMeeting != null)
			{
				boom = xmlMeeting.prosperity_value - boom;
			}
			if (xmlMeeting != null)
			{
				gift = int.Parse(xmlMeeting.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "Smithy":
		{
			XmlSmithy xmlSmithy = XmlModel.Get<XmlSmithy>(this.mCityModel.smithyLevel - 1);
			if (xmlSmithy != null)
			{
				boom = xmlSmithy.prosperity_value;
			}
			xmlSmithy = XmlModel.Get<XmlSmithy>(this.mCityModel.smithyLevel);
			if (xmlSmithy != null)
			{
				boom = xmlSmithy.prosperity_value - boom;
			}
			if (xmlSmithy != null)
			{
				gift = int.Parse(xmlSmithy.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "Market":
		{
			XmlMarket xmlMarket = XmlModel.Get<XmlMarket>(this.mCityModel.marketLevel - 1);
			if (xmlMarket != null)
			{
				boom = xmlMarket.prosperity_value;
			}
			xmlMarket = XmlModel.Get<XmlMarket>(this.mCityModel.marketLevel);
			if (xmlMarket != null)
			{
				boom = xmlMarket.prosperity_value - boom;
			}
			break;
		}
		case "Wall":
		{
			XmlWall xmlWall = XmlModel.Get<XmlWall>(this.mCityModel.wallLevel - 1);
			if (xmlWall != null)
			{
				boom = xmlWall.prosperity_value;
			}
			xmlWall = XmlModel.Get<XmlWall>(this.mCityModel.wallLevel);
			if (xmlWall != null)
			{
				boom = xmlWall.prosperity_value - boom;
			}
			if (xmlWall != null)
			{
				gift = int.Parse(xmlWall.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		case "WarHall":
		{
			XmlWarhall xmlWarhall = XmlModel.Get<XmlWarhall>(this.mCityModel.warHallLevel - 1);
			if (xmlWarhall != null)
			{
				boom = xmlWarhall.prosperity_value;
			}
			xmlWarhall = XmlModel.Get<XmlWarhall>(this.mCityModel.warHallLevel);
			if (xmlWarhall != null)
			{
				boom = xmlWarhall.prosperity_value - boom;
			}
			if (xmlWarhall != null)
			{
				gift = int.Parse(xmlWarhall.lvup_gift.Split(new char[]
				{
					'_'
				})[1]);
			}
			break;
		}
		}
		// Modules not listed in the switch return 0 for either type.
		if (type == 1)
		{
			return boom;
		}
		return gift;
	}
}
