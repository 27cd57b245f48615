/*
 * One hero-training slot. CommitData shows one of four panels: training in progress (hero body,
 * countdown, progress bar), open but empty (choose a hero, experience rate), locked but buyable
 * (cost and buy button), or not yet open (when the data is a plain int). Each action (buying the
 * slot, raising its level, instant hero level-up, clearing the countdown) confirms through an
 * alert and checks gold. It then raises an event through eventHandler or calls a GeneralsModel
 * request. Actions set isTranningSuc or isTuFeiSuc so that the next CommitData animates the bar
 * and experience label instead of setting them. While training runs, a one-second timer counts
 * mTime down, raises "ColdTimeIsOut" at zero, and is removed on destroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGeneralsTraningItemRenderer : UIItemRenderer
{
	private GeneralsModel mModel;
	private GlobalModel mGlobalModel;
	private CityModel mCityModel;
	private UIGrid starGrid;
	/// <summary>
	/// Assigned from outside; SetStars shows the first lv entries.
	/// </summary>
	public UISprite[] stars;
	private UISprite mSpNull;
	private UISprite mSpBg;
	private GameObject mHasHero;
	private GameObject mNull;
	private GameObject mActivite;
	private GameObject mObjTime;
	private GameObject mUnOpen;
	private GeneralsItemValue mCurHero;
	private UIHeroBodyItemRenderer mBody;
	private GeneralsTrainingData mTraningValue;
	private XmlTrainup xml;
	private UISlider mProgress;
	private UILabel mLblProgress;
	private UILabel mLblUnOpen;
	private UILabel mLblBuyCost;
	private UILabel mLblExp;
	private UILabel mLblTime;
	private UILabel mLblNone;
	private UIButton mBtnBuy;
	private UILabel mLblBuy;
	private UILabel mLblCostUp;
	private UIButton mBtnUp;
	private UIButton mBtnUpHero;
	/// <summary>
	/// Remaining training time: ctime minus TimeHelper.ticks at start, lowered by 1 on each
	/// one-second tick and shown as hours, minutes and seconds.
	/// </summary>
	private long mTime;
	/// <summary>
	/// The bar fraction that the tween in CommitData runs towards.
	/// </summary>
	private float progressNum;
	private int expNum;
	/// <summary>
	/// Set after a hero is sent to train, so the next CommitData resets the bar to 0 and tweens up.
	/// </summary>
	private bool isTranningSuc = false;
	/// <summary>
	/// Set after an instant level-up request, so the next CommitData tweens from the bar's current
	/// value.
	/// </summary>
	private bool isTuFeiSuc = false;
	/// <summary>
	/// The last row of the rapid-upgrade table, whose cost is used once upHeroNums passes its
	/// up_times.
	/// </summary>
	private XmlRapidupgrade mMaxUpHeroXml;
	UILabel mLblTips;
	protected override void Start ()
	{
		this.mModel = ModelManager.GetModel<GeneralsModel>();
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		this.mCityModel = ModelManager.GetModel<CityModel>();
		this.mHasHero = UnityHelper.GetObject(this.transform,"body");
		this.mNull = UnityHelper.GetObject(this.transform,"null");
		this.mActivite = UnityHelper.GetObject(this.transform,"buy");
		this.mUnOpen = UnityHelper.GetObject(this.transform,"unOpen");
		this.mObjTime = UnityHelper.GetObject(this.transform,"body/times");
		this.mSpNull = UnityHelper.GetSprite(this.transform,"null/heroBg");
		UIEventListener.Get(this.mSpNull.gameObject).onClick = this.OpenChooseHeroView;
		this.mLblTime = UnityHelper.GetLabel(this.transform,"body/times/time");
		UIEventListener.Get(this.mLblTime.gameObject).onClick = this.ClickDeleteTime;
		this.mLblExp = UnityHelper.GetLabel(this.transform,"null/exp");
		this.mLblBuyCost = UnityHelper.GetLabel(this.transform,"buy/openLimit");
		this.mLblUnOpen = UnityHelper.GetLabel(this.transform,"unOpen/open");
		this.mLblNone = UnityHelper.GetLabel(this.transform,"null/none");
		this.mLblNone.text = XmlModel.GetLanguage("generalsHeroPopu_selectHero");
		this.mLblTips = UnityHelper.GetLabel(this.transform,"buy/Tips");
		this.mBtnBuy = UnityHelper.GetButton(this.transform,"buy/Btn_Buy");
		EventDelegate.Add(this.mBtnBuy.onClick,new EventDelegate.Callback(OnClickBuy));
		UnityHelper.GetLabel(this.mBtnBuy.transform,"Label").text = XmlModel.GetLanguage("generalsHeroPopu_yijihuo");
		this.mBtnUp = UnityHelper.GetButton(this.transform,"Up");
		EventDelegate.Add(this.mBtnUp.onClick,new EventDelegate.Callback(OnClickUp));
		this.mBtnUpHero = UnityHelper.GetButton(this.transform,"body/Btn_UpHero");
		EventDelegate.Add(this.mBtnUpHero.onClick,new EventDelegate.Callback(OnClickTuFei));
		UnityHelper.GetLabel(this.mBtnUpHero.transform,"Label").text = XmlModel.GetLanguage("generalsHeroPopu_tufeimengjian");
		this.mLblCostUp = UnityHelper.GetLabel(this.transform,"Up/NumLabel");

		this.mSpBg = UnityHelper.GetSprite(this.transform,"bg");
		this.mBody = UnityHelper.Get<UIHeroBodyItemRenderer>(this.transform,"body");
		this.mLblProgress = UnityHelper.GetLabel(this.transform,"body/ProgressBar/numberLbl");
		this.mProgress = UnityHelper.Get<UISlider>(this.transform,"body/ProgressBar/progressBar");
		this.starGrid = UnityHelper.Get<UIGrid>(this.transform,"heroStars/Grid");

		this.mTraningValue = new GeneralsTrainingData();

		// The table must have at least one row, or indexing Count-1 throws.
		System.Collections.Generic.List<XmlRapidupgrade> xmlList = XmlModel.GetAll<XmlRapidupgrade>();
		mMaxUpHeroXml = xmlList[xmlList.Count-1];

		base.Start();
	}
	protected override void CommitData()
	{
		if(this.mData != null)
		{
			mTraningValue = this.mData as GeneralsTrainingData;
			mLblTips.text = string.Empty;
			// The price is the third '_' field of the cost string, times 10 for a ten-level
			// upgrade. A cost of "a_b_15" shows 15, or 150 with isTenUp. Past the table's last
			// up_times the last row's cost keeps applying.
			if (mGlobalModel.upHeroNums > mMaxUpHeroXml.up_times) {
				string[] costs = mMaxUpHeroXml.cost.Split ('_');
				UnityHelper.GetLabel (mBtnUpHero.transform, "NumLabel").text = (mTraningValue == null || !mTraningValue.isTenUp) ? costs [2] : (int.Parse (costs [2]) * 10).ToString ();
			} else {
				XmlRapidupgrade currXml = XmlModel.Get<XmlRapidupgrade> (mGlobalModel.upHeroNums);
				string[] costs = currXml.cost.Split ('_');
				UnityHelper.GetLabel (mBtnUpHero.transform, "NumLabel").text = (mTraningValue == null || !mTraningValue.isTenUp) ? costs [2] : (int.Parse (costs [2]) * 10).ToString ();
			}
			// Data that is not GeneralsTrainingData is treated as a closed slot number in the
			// final else branch.
			if(mTraningValue != null)
			{
			xml = XmlModel.Get<XmlTrainup>(mTraningValue.value.level);
			// Level 4 is the top slot level, so the slot-upgrade button is hidden there.
			mBtnUp.gameObject.SetActive(mTraningValue.value.level == 4 ? false : true);
			mBtnUp.isEnabled = true;
			this.mLblCostUp.text = xml.cost.ToString();
			// Status 1 is an active slot, with or without a hero. Any other status shows the buy
			// panel.
			if(mTraningValue.value.status == 1)
			{
				// An end time already passed, or 0, means no training runs. The rate is 100% plus
				// 50% per level above 1, so level 3 shows 200%.
				if(mTraningValue.value.ctime - TimeHelper.ticks<=0||mTraningValue.value.ctime == 0)
				{
					this.mHasHero.gameObject.SetActive(false);
					this.mNull.gameObject.SetActive(true);
					this.mActivite.gameObject.SetActive(false);
					this.mUnOpen.gameObject.SetActive(false);
					this.mObjTime.gameObject.SetActive(false);
					this.mLblExp.text = (100 + (mTraningValue.value.level-1) * 50) + "%";
				}
				else
				{
					this.mHasHero.gameObject.SetActive(true);
					this.mNull.gameObject.SetActive(false);
					this.mActivite.gameObject.SetActive(false);
					this.mUnOpen.gameObject.SetActive(false);
					this.mObjTime.gameObject.SetActive(true);
					// The countdown replaces the upgrade button while a hero trains.
					this.StartServerTime(mTraningValue.value.ctime);
					mBtnUp.gameObject.SetActive(false);
				}
				if(mTraningValue.value.hero_id != 0)
				{
					string strc = string.Empty;
					// Finds the slot's hero in the global list by id; the first match wins and the
					// loop stops.
					for (int i = 0; i < mGlobalModel.Heros.Count; i++) 
					{
						if(mGlobalModel.Heros[i].hero_id==mTraningValue.value.hero_id)
						{
							this.mBody.Data = mGlobalModel.Heros[i];
							// After a success flag is set, the bar is not snapped to the new
							// value; the tween below moves it there.
							if(!isTranningSuc&&!isTuFeiSuc)
							this.mProgress.value = (float)mGlobalModel.Heros[i].exp/(float)mModel.AllExp(mGlobalModel.Heros[i].level,mGlobalModel.Heros[i].star);
							progressNum = (float)mGlobalModel.Heros[i].exp/(float)mModel.AllExp(mGlobalModel.Heros[i].level,mGlobalModel.Heros[i].star);
							this.mLblProgress.text = mGlobalModel.Heros[i].exp+"/"+mModel.AllExp(mGlobalModel.Heros[i].level,mGlobalModel.Heros[i].star);
							// Instant level-up is allowed only while the hero is below the
							// player's level.
							this.mBtnUpHero.isEnabled = mGlobalModel.Heros[i].level < mGlobalModel.User.level ;
							expNum = mGlobalModel.Heros[i].exp;
							strc = "/" + mModel.AllExp(mGlobalModel.Heros[i].level,mGlobalModel.Heros[i].star);
							break;
						}
					}
					// Each flag is cleared here, so only the first commit after an action
					// animates.
					if(isTranningSuc||isTuFeiSuc)
					{
						if(isTranningSuc)
						{
							this.mProgress.value = 0;
							isTranningSuc = false;
						}
						else
						{
							isTuFeiSuc = false;
						}
						
						// Passes mModel.TraningHeroUpLevel to the bar tween. When it is positive,
						// the level label also plays its scale animation.
						UITweenBar.Begin(this.mProgress,progressNum,1,mModel.TraningHeroUpLevel);
						UITweenNumber.Begin(this.mLblProgress,expNum,1f,strc,false);
						if(mModel.TraningHeroUpLevel>0)
						{
							this.LevelAnimation();
						}
						
					}
				}
			}
			else
			{
				this.mHasHero.gameObject.SetActive(false);
				this.mNull.gameObject.SetActive(false);
				this.mActivite.gameObject.SetActive(true);
				this.mUnOpen.gameObject.SetActive(false);
				this.mObjTime.gameObject.SetActive(false);
				if(mTraningValue.openLevel>0)
				{
					mLblTips.text = string.Format(XmlModel.GetLanguage("19_1"),mTraningValue.openLevel);
				}
				this.mLblBuyCost.text = mTraningValue.cost.ToString();
				this.mBtnBuy.isEnabled = mTraningValue.isEnable;
				this.mBtnUp.isEnabled = false;
				mBtnUp.gameObject.SetActive(false);
			}
			// Only an active slot (training or empty) shows its level background; others show
			// starBg0.
			if(this.mHasHero.gameObject.activeSelf||this.mNull.gameObject.activeSelf)
			{
				this.mSpBg.spriteName = "starBg"+mTraningValue.value.level;
			}
			else
			{
				this.mSpBg.spriteName = "starBg0";
			}
			}
			else
			{
				this.mHasHero.gameObject.SetActive(false);
				this.mNull.gameObject.SetActive(false);
				this.mActivite.gameObject.SetActive(false);
				this.mUnOpen.gameObject.SetActive(true);
				this.mObjTime.gameObject.SetActive(false);
				mBtnUp.gameObject.SetActive(false);
				// Slot 4 shows level 20 in the "19_1" text, and any other closed slot shows 30.
				mLblUnOpen.text = (int)mData == 4 ? string.Format(XmlModel.GetLanguage("19_1"),20) : string.Format(XmlModel.GetLanguage("19_1"),30);
				this.mBtnUp.isEnabled = false;
				this.mSpBg.spriteName = "starBg0";
			}
			
		}
	}
	void OnDestroy()
	{
		// Removes the countdown handler so it stops firing once the object is gone.
		UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
	}
	private void LevelAnimation()
	{
		// Enlarges the level label to three times its size, shrinks it to 0.8 over 0.3 s with
		// ease-in, then settles it at 1 over 0.1 s with ease-out. The true argument makes the
		// finish callback run once.
		UILabel level = UnityHelper.GetLabel(this.mBody.transform,"lbLevel");
		level.transform.localScale = new Vector3(3,3,0.8f);
		TweenScale tween = TweenScale.Begin(level.gameObject,0.3f,new Vector3(0.8f,0.8f,1));
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished,()=>{
			tween = TweenScale.Begin(level.gameObject,0.1f,Vector3.one);
			tween.method = UITweener.Method.EaseOut;
		},true);
	}
	private void StartServerTime(long time)
	{

		// Converts the absolute end time into the time remaining, which the per-tick decrement
		// then counts down.
		this.mTime = time-TimeHelper.ticks;
		this.UpdateServerTime();
		// Removing before adding keeps repeated commits from registering the handler twice.
		UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
		UpdateManager.GetInstance().AddTimerHandler(this.UpdataCountDownTime,1f,-1);
	}
	private void UpdataCountDownTime()
	{
		// At zero or below, "ColdTimeIsOut" is raised once and the handler removes itself; the
		// label is still redrawn after that.
		this.mTime --;
		if(this.mTime<=0)
		{
			if(this.eventHandler != null)
			{
				this.eventHandler("ColdTimeIsOut",this.mTraningValue);
			}
			UpdateManager.GetInstance().RemoveTimerHandler(this.UpdataCountDownTime);
		}
		this.UpdateServerTime();
	}
	private void UpdateServerTime()
	{
		// Integer division splits the remaining time: 3725 shows 01:02:05 (3725/3600 = 1, 125/60 =
		// 2, 125%60 = 5).
		this.mLblTime.text = string.Format("{0:00}:{1:00}:{2:00}",(this.mTime/3600),(this.mTime%3600)/60,(this.mTime%3600)%60);
	}
	private void OpenChooseHeroView(GameObject go)
	{
		// The pop-up reports the chosen hero back through ChooseHeroBack.
		GeneralsTraningHeroPopup.Show(this.mTraningValue,this.ChooseHeroBack,ModuleManager.Current.transform);
	}
	private void OnClickBuy()
	{
		// Confirm (1) checks gold against the slot cost. Enough gold raises "ActivitePosHandle";
		// otherwise a second alert offers the pay module.
		Alert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_unlockTip"),this.mTraningValue.cost),null,
			InfoType.Confirm,null,(int deila)=>
			{
				if(deila == 1)
				{
					if(this.mGlobalModel.User.gold >= this.mTraningValue.cost)
					{
						if(this.eventHandler != null)
						{
							this.eventHandler.Invoke("ActivitePosHandle",this.mTraningValue);
						}
					}
					else
					{
						Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,InfoType.GoToPay,null,(int detail)=>{
							if(detail == 1)
							{
								ModuleManager.Show("Pay", false);
							}
						});
						alert.LabelYes = XmlModel.GetLanguage("under_pay");
					}
				}
			});
	}
	private void ChooseHeroBack(string type,object data)
	{
		// Results that are not GeneralsItemValue are ignored.
		GeneralsItemValue gData = data as GeneralsItemValue;
		if(gData != null)
		{
			if(this.eventHandler != null)
			{
				this.eventHandler.Invoke("showChooseView",this.gameObject.transform.localPosition);
			}
			this.mCurHero = gData;
			// Requests training for the chosen hero in this slot's position; isTranningSuc makes
			// the next commit animate the bar from zero.
			this.mModel.ChooseHeroUp(this.mCurHero.hero.hero_id,this.mTraningValue.value.pos_id,this.mCurHero.type);
			isTranningSuc = true;
		}
	}
	private void SetStars(int lv)
	{
		// Hides every star, then shows the first lv; lv must not exceed stars.Length.
		for (int i = 0; i < this.stars.Length; i++) {
			this.stars[i].gameObject.SetActive(false);
		}
		for (int i = 0; i < lv; i++) {
			this.stars[i].gameObject.SetActive(true);
		}
		this.mBtnUp.gameObject.SetActive(lv == 4 ? false : true);
		starGrid.repositionNow = true;
	}
	private void OnClickUp()
	{
		// xml holds the row for the current slot level, as set in CommitData or OnUp.
		Alert.Show(string.Format(XmlModel.GetLanguage("generalsHeroPopu_costTip"),xml.cost),null,
			InfoType.Confirm,null,this.OnUp);
	}
	private void OnClickTuFei()
	{
		// With the gold confirmation setting on, shows the price worked out as in CommitData.
		// Without it, runs the level-up directly as if confirmed.
		if (SettingConfig.isGoldGeneralUp) {
			string cost = string.Empty;
			if (mGlobalModel.upHeroNums > mMaxUpHeroXml.up_times) {
				string[] costs = mMaxUpHeroXml.cost.Split ('_');
				cost = !mTraningValue.isTenUp ? costs [2] : (int.Parse (costs [2]) * 10).ToString ();
			} else {
				XmlRapidupgrade currXml = XmlModel.Get<XmlRapidupgrade> (mGlobalModel.upHeroNums);
				string[] costs = currXml.cost.Split ('_');
				cost = !mTraningValue.isTenUp ? costs [2] : (int.Parse (costs [2]) * 10).ToString ();
			}
			GoldAlert.Show (SettingConfig.isGoldGeneralUp, string.Format (XmlModel.GetLanguage ("generalsHeroPopu_tufeimengjianTip"), cost),
				null,
				InfoType.Confirm, null, OnUpHero);
		} else {
			OnUpHero(1);
		}
	}
	private void OnUp(int type)
	{
		if(type == 1)
		{
			if(this.mGlobalModel.User.gold >= xml.cost)
			{
				// The level is raised locally first, so xml, the background, the rate and the cost
				// text all reflect the new level. For example, 2 becomes 3 and the rate shows
				// 200%.
				mTraningValue.value.level += 1;
				xml = XmlModel.Get<XmlTrainup>(mTraningValue.value.level);
				this.mBtnUp.gameObject.SetActive(mTraningValue.value.level == 4 ? false : true);
				this.mSpBg.spriteName = "starBg"+mTraningValue.value.level;
				if(eventHandler != null)
				{
					// Sends the slot position and then its pos_id, in that order, to the list's
					// handler.
					eventHandler("UpPosPosition",this.gameObject.transform.localPosition);
					eventHandler("clickUp",mTraningValue.value.pos_id);
				}
				mLblExp.text = (100 + (mTraningValue.value.level-1) * 50) + "%";
				mLblCostUp.text = xml.cost.ToString();
			}
			else
			{
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,InfoType.GoToPay,null,(int detail)=>{
					if(detail == 1)
					{
						ModuleManager.Show("Pay", false);
					}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}
	private void OnUpHero(int type)
	{
		if(type == 1)
		{
			// Placeholder array; one of the two branches below always replaces it.
			string[] costs = string.Empty.Split ('_');
			if (mGlobalModel.upHeroNums > mMaxUpHeroXml.up_times) {
				costs = mMaxUpHeroXml.cost.Split ('_');
			} else {
				XmlRapidupgrade currXml = XmlModel.Get<XmlRapidupgrade> (mGlobalModel.upHeroNums);
				costs = currXml.cost.Split ('_');
			}
			// The price is counted the same way as in CommitData. The request asks for 1 or 10
			// levels to match.
			int cost = !mTraningValue.isTenUp ? int.Parse (costs [2]) : int.Parse (costs [2]) * 10;
			if(mGlobalModel.User.gold >= cost)
			{
				mModel.RequestUpHero(mTraningValue.value.hero_id,
					mTraningValue.value.pos_id,!mTraningValue.isTenUp ? 1 : 10);
				// Lets the next CommitData tween the bar from its current value.
				isTuFeiSuc = true;
			}
			else
			{
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,InfoType.GoToPay,null,(int detail)=>{
					if(detail == 1)
					{
						ModuleManager.Show("Pay", false);
					}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}
	private void ClickDeleteTime(GameObject go)
	{
		// Acts only while the countdown runs and an end time is set.
		if(mTime>0&&mTraningValue.value.ctime != 0)
		{
			if (SettingConfig.isGoldTrainCD) {
				
				// Price is 20 gold per started block of 600 time units. For mTime 1250 it is
				// (1250/600 + 1) * 20 = 60, and a remaining 1 still costs 20.
				GoldAlert.Show (SettingConfig.isGoldTrainCD, string.Format (XmlModel.GetLanguage ("generalsHeroPopu_costTen"), (mTime / 600 + 1) * 20),
					null,
					InfoType.Confirm, null, OnDeleteTimeLImit);
			} else {
				OnDeleteTimeLImit(1);
			}
		}
	}
	private void OnDeleteTimeLImit(int type)
	{
		if (type == 1) {
			// Checks gold again with the current mTime, which may have dropped since the dialog
			// opened; then raises "deleteChooseView" with the slot data.
			if (mGlobalModel.User.gold >= (mTime / 600 + 1) * 20) {
				eventHandler ("deleteChooseView", mTraningValue);
			} else {
				Alert alert = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,InfoType.GoToPay,null,(int detail)=>{
					if(detail == 1)
					{
						ModuleManager.Show("Pay", false);
					}
				});
				alert.LabelYes = XmlModel.GetLanguage("under_pay");
			}
	}
	}
}
