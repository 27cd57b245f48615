/*
 * Drives the detail panel for the building in CityModel.openBuildID. It fills the current-level
 * and next-level info and the upgrade and fast-upgrade buttons. While that building has an entry
 * in the server cold list, it swaps those for a countdown bar and a clear-cooldown button. Start
 * subscribes to four CityModel events, which end in RefreshShowDesc or SwitchTime, and a timer
 * handler owns the countdown state mTime and mMaxTime. OnDestroy detaches both the observers and
 * that handler. For House and Farm it also keeps a running resource estimate in mCurNum, which a
 * collection reports and then resets.
 */
using UnityEngine;
using System;

namespace SLGLibrary{
	internal class LBuildDecsController:LSharpBehaviour {

		private BuildDecsController mMain;

		private UISprite mBody;

		private UIBuildInfoItemRenderer mNowInfo;
		private UIBuildInfoItemRenderer mFutureInfo;
		
		private UIButton mBtnUp;
		private UILabel mLblUp;
		private UIButton mBtnFastUp;

		private UIButton mBtnClear;
		private	UIProgressBar mTimeBar;
		private UILabel mLbTime;
		private int mTime;
		private int mMaxTime;
		
		private UILabel mLbFastUp;

		private UILabel mLblLevel;
		private UILabel mLblDecs;

		private UILabel mLbClearPrice;

		private float mCurNum;
		private float mRate;

		private BuildingValue mBuildData;

		private CityModel mCityModel;

		private GameObject mBuildInfo;

		private GameObject mNeedPanel;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
			mMain = mScript as BuildDecsController;
		}
		
		protected override void Start ()
		{
			mCityModel = ModelManager.GetModel<CityModel> ();
			// Each observer added here has a matching RemoveObserver in OnDestroy. Add any new one
			// in both places.
			mCityModel.AddObserver ("GetBuildInfo", RefreshShowDesc);
			mCityModel.AddObserver ("CollectionProc", OnCollection);
			mCityModel.AddObserver ("UpGradeBuild", UpdateCallBack);
			mCityModel.AddObserver ("Speedqueue", OnClearTime);
			mBody = UnityHelper.GetSprite (transform, "Build/Sprite");
			mBuildInfo = UnityHelper.GetObject (transform,"Info");
			mNowInfo = UnityHelper.GetObject (transform,"Info/NowInfo").GetComponent<UIBuildInfoItemRenderer>();
			mFutureInfo = UnityHelper.GetObject (transform,"Info/FutureInfo").GetComponent<UIBuildInfoItemRenderer>();
			mNeedPanel = UnityHelper.GetObject(mFutureInfo.transform,"Need");
			mBtnUp = UnityHelper.GetButton (transform, "Build/btnUpGrade");
			EventDelegate.Add(mBtnUp.onClick,()=>{
				// The normal upgrade sends mode 0 for the open building. CheckHasGoldToFastUp
				// sends mode 1 for the same building.
				mCityModel.RequsetUpGradeBuilding(mCityModel.openBuildID,0);
			});
			mLblUp = UnityHelper.GetLabel (mBtnUp.transform,"Label");
			mBtnFastUp = UnityHelper.GetButton(transform, "Build/btnFastUp");
			EventDelegate.Add(mBtnFastUp.onClick,OnFastUpGrade);
			mLbFastUp = UnityHelper.GetLabel(mBtnFastUp.transform, "Label");

			mBtnClear = UnityHelper.GetButton(transform, "Build/btnClear");
			EventDelegate.Add(mBtnClear.onClick,OnClearCD);
			UnityHelper.GetLabel(mBtnClear.transform,"Label").text = XmlModel.GetLanguage("camp_clearcd");
			mLbClearPrice = UnityHelper.GetLabel(mBtnClear.transform, "lbDiamond");
			mTimeBar = UnityHelper.GetObject(transform, "Build/BuildTime").GetComponent<UIProgressBar>();
			mLbTime = UnityHelper.GetLabel(mTimeBar.transform, "Label");
			
			mLblLevel = UnityHelper.GetLabel(transform, "Build/level");
			mLblDecs = UnityHelper.GetLabel(transform, "Build/Desc/Label");
			// mBuildData is read once here. If openBuildID has no entry, RefreshShowDesc fills
			// nothing.
			mBuildData = mCityModel.GetBuildDataById(mCityModel.openBuildID);
			// House and Farm panels show a resource estimate that needs fresh server data. They
			// request building info and render when the GetBuildInfo event calls RefreshShowDesc.
			// Other modules render from cached data at once.
			if(ModuleManager.Current.name.Contains("House") || ModuleManager.Current.name == "Farm")
			{
				mCityModel.RequsetBuildingInfo(true);
			}
			else{
				RefreshShowDesc();
			}
			PlayAnimation();
		}
		
		protected override void OnDestroy ()
		{
			if (mCityModel != null) {
				mCityModel.RemoveObserver ("GetBuildInfo", RefreshShowDesc);
				mCityModel.RemoveObserver ("CollectionProc", OnCollection);
				mCityModel.RemoveObserver ("UpGradeBuild", UpdateCallBack);
				mCityModel.RemoveObserver ("Speedqueue", OnClearTime);
			}
			// The countdown handler is removed whether or not a countdown ran, because any refresh
			// may have registered it through StartColdTime.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
		}
		
		private void PlayAnimation(){
			mBuildInfo = UnityHelper.GetObject (transform,"Info");
			// Info starts 500 units below its rest place and slides up to y=4 in 0.4 s, with x
			// held at -175.
			mBuildInfo.transform.localPosition = new Vector3(-175f,-500f,0f);
			var tween = TweenPosition.Begin(mBuildInfo, 0.4f, new Vector3(-175, 4, 0f));
			tween.RemoveOnFinished(null);
		}
		
		private void UpdateCallBack(object data){
			GameObject parent = UnityHelper.GetObject(transform,"Panel");
			// The green level-up text is parented to Panel, at the controller's world position
			// converted into Panel's local space.
			UIBattleLabel.Show(XmlModel.GetLanguage("city_gradeup"),Color.green,parent.transform,parent.transform.InverseTransformPoint(transform.position));
			RefreshShowDesc();
		}
		
		private void RefreshShowDesc(object data = null){
			if(mBuildData!=null){
				// Removes the effect rows from the last refresh before new Data is assigned. Each
				// list is destroyed over its own index range.
				var nowItems = UnityHelper.GetObject(mNowInfo.gameObject,"Effer").gameObject.GetComponentsInChildren<TownItemRender>(true);
				var futureItems = UnityHelper.GetObject(mFutureInfo.gameObject,"Effer").gameObject.GetComponentsInChildren<TownItemRender>(true);
				if(nowItems.Length>0){
					for (int i = 0; i < nowItems.Length; i++) {
						UnityEngine.Object.Destroy(nowItems[i].gameObject);
					}
				}
				for (int i = 0; i < futureItems.Length; i++) {
					UnityEngine.Object.Destroy(futureItems[i].gameObject);
				}
				// The panel defaults to upgrade mode. The loop below switches to countdown mode
				// only for the first cold-list entry whose qid equals this building's bid.
				SwitchTime(false);
				if(mCityModel.buildsCache!=null&&mCityModel.buildsCache.coldlist!=null){
					foreach (ColdListValue value in mCityModel.buildsCache.coldlist) {
						if(value.qid == mBuildData.bid){
							mMaxTime = mCityModel.GetBuildMaxTime(mBuildData.bid,mBuildData.clv);
							mTime = value.ctime;
							StartColdTime();
							break;
						}
					}
				}
				XmlBuild xml = XmlModel.Get("XmlBuild",mCityModel.openBuildID) as XmlBuild;
				// At Config.MaxLevel both upgrade buttons are disabled, and the upgrade label
				// moves down to y=5 and reads MAX.
				mBtnUp.isEnabled = mBuildData.clv < Config.MaxLevel;
				mBtnFastUp.isEnabled = mBuildData.clv < Config.MaxLevel;
				mLblUp.transform.localPosition = mBuildData.clv < Config.MaxLevel?new Vector3(-2f,25.5f,0f):new Vector3(-2f,5f,0f);
				mLblUp.text = mBuildData.clv < Config.MaxLevel?XmlModel.GetLanguage("camp_up"):"MAX";
				mLbFastUp.text = mBuildData.clv < Config.MaxLevel?XmlModel.GetLanguage("camp_fastup"):"MAX";
				mBody.spriteName = xml.GetSpriteByLevel(mBuildData.clv);
				
				mBody.transform.localScale = ModuleManager.Current.name.Contains("Town")?new Vector3(1.4f,1.4f,1f): Vector3.one;
				mLblLevel.text = (mBuildData.clv).ToString();
				mLblDecs.text = xml.desc;
				
				var p = ModuleManager.Current;
				if(p != null){
					// Now shows level clv and Future shows clv+1, both keyed by the building's xml
					// key. Future's diamond value is the price fast upgrade checks and shows.
					mNowInfo.Data = new BuildInfoData(){level = mBuildData.clv,module = mCityModel.GetXmlById(mCityModel.openBuildID).key,isNext = false};
					mFutureInfo.Data = new BuildInfoData(){level = mBuildData.clv+1,module = mCityModel.GetXmlById(mCityModel.openBuildID).key,isNext = true};
					
					// A building other than Town cannot pass the town level. With town level 5 and
					// clv 5, both buttons are disabled, while the Town building itself is exempt.
					if(mBuildData.clv >= mCityModel.townLevel && mCityModel.openBuildID != mCityModel.GetXmlByName ("Town").id){
						mBtnUp.isEnabled = false;
						mBtnFastUp.isEnabled = false;
					}
					
					// The estimate is stored money plus (ticks - ptime) * rate. For example, money
					// 100, ptime 1000, ticks 1060 and rate 0.5 give 130. House is matched by
					// module name and Farm below by building id.
					if(ModuleManager.Current.name.Contains("House")){ //产金币
						mBuildData = mCityModel.GetBuildDataById(mCityModel.openBuildID);
						var res = XmlModel.Get("XmlResidence",mBuildData.clv) as XmlResidence;
						mRate = res.gold_output_seconds;
						mCurNum = mBuildData.money + (TimeHelper.ticks - mBuildData.ptime)*mRate;
					}
					if(mCityModel.openBuildID == mCityModel.GetXmlByName("Farm").id){ //产粮
						mBuildData = mCityModel.GetBuildDataById(mCityModel.openBuildID);
						var res2 = XmlModel.Get("XmlFarm",mBuildData.clv) as XmlFarm;
						mRate = res2.grain_second;
						mCurNum = mBuildData.money + (TimeHelper.ticks - mBuildData.ptime)*mRate;
					}
				}
			}
		}
		
		private void OnClearCD(){
			AudioManager.PlayButtonSound();
			// The cost is whole minutes plus one, so 125 s gives 125/60+1 = 3. A confirmation
			// appears only when the setting is on and more than 300 s remain. The callback
			// re-reads mTime, so the charge reflects the time left when the player confirms.
			if(SettingConfig.isGoldBuildCD && mTime > 300){
				GoldAlert.Show(SettingConfig.isGoldBuildCD,string.Format(XmlModel.GetLanguage("city_cleartime"),mTime/60+1),"",3,null,(int deila)=>{
					if(deila == 1)
						CheckHasGoldToClear(mTime/60 + 1,mCityModel.openBuildID,mTime);
				});
			}else{
				CheckHasGoldToClear(mTime/60 + 1,mCityModel.openBuildID,mTime);
			}

		}
		
		private void CheckHasGoldToClear(int cost,int qid,int mColdTime){
			// At 300 s or less the request goes out whatever the gold, which matches the 0 price
			// UpdateColdTimer shows in that range. Otherwise, too little gold opens an alert whose
			// yes button leads to the Pay module.
			if(GlobalModel.GetUser().gold >= cost || mColdTime <= 300){
				mCityModel.RequestSpeedqueue(qid,1);
			}else{
				var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,3,null,(int detail)=>{
					if(detail == 1){
						ModuleManager.Show("Pay");
					}
				},"com_confirm","com_cancel");
				a.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}

		private void OnFastUpGrade(){
			if(SettingConfig.isGoldBuildCD){
				Alert.Show(string.Format(XmlModel.GetLanguage("city_fastupgrade"),mFutureInfo.diamond),"",3,null,(int deila)=>{
					if(deila == 1)
						CheckHasGoldToFastUp();
				},"com_confirm","com_cancel");
			}else{
				CheckHasGoldToFastUp();
			}

		}
		
		private void CheckHasGoldToFastUp(){
			// mFutureInfo.diamond is a string, and int.Parse throws FormatException if it is not
			// numeric.
			if(GlobalModel.GetUser().gold >= int.Parse(mFutureInfo.diamond)){
				mCityModel.RequsetUpGradeBuilding(mCityModel.openBuildID,1);
			}else{
				var a = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(int detail)=>{
					if(detail == 1){
						ModuleManager.Show("Pay");
					}
				},"com_confirm","com_cancel");
				a.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}

		private void OnCollection(object data){
			if(ModuleManager.Current.name.Contains ("House")){
				// mCurNum is truncated, not rounded, for display. It is then zeroed, so the
				// estimate stays at nothing until RefreshShowDesc recomputes it.
				LabelAlert.Show(string.Format(XmlModel.GetLanguage ("camp_getgold"),((int)mCurNum)));
			}
			else if(ModuleManager.Current.name == "Farm"){
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("camp_getgrain"),((int)mCurNum)));
			}
			mCurNum = 0;
		}
		
		private void OnTimeUp(string type,object data){
			// Only a Delete notice leaves countdown mode, and other types are ignored.
			if(type == "Delete")
				SwitchTime(false);
		}
		
		private void OnClearTime(object data){
			SwitchTime(false);
		}
		
		private void SwitchTime(bool isShowTime){
			// Countdown mode shows the clear button and the bar. Upgrade mode shows the need panel
			// and upgrade buttons only below Config.MaxLevel, so a max-level building shows none
			// of them.
			mNeedPanel.SetActive(!isShowTime && mBuildData.clv < Config.MaxLevel);
			mBtnUp.gameObject.SetActive(!isShowTime && mBuildData.clv < Config.MaxLevel);
			mBtnFastUp.gameObject.SetActive(!isShowTime && mBuildData.clv < Config.MaxLevel);
			mBtnClear.gameObject.SetActive(isShowTime);
			mTimeBar.gameObject.SetActive(isShowTime);
		}
		//倒计时
		private void StartColdTime(){
			SwitchTime(true);
			// One tick runs now so the label and bar fill without waiting for the timer. Removing
			// the handler before adding it stops a refresh during a running countdown from
			// registering it twice.
			UpdateColdTimer();
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
			UpdateManager.GetInstance().AddTimerHandler(UpdateColdTimer,1f,-1);
		}
		
		private void UpdateColdTimer(){
			// The clear-price label shows mTime/60 above 300 s and 0 otherwise.
			if(mTime > 300){
				mLbClearPrice.text = (mTime/60).ToString();
			}else{
				mLbClearPrice.text = "0";
			}
			if(mTime <= 0){
				SwitchTime(false);
				
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateColdTimer);
				return;
			}
			mLbTime.text = TimeHelper.GetStringAllHour(mTime);
			// The bar shows the elapsed fraction: with max 600 and 150 remaining it is 450/600 =
			// 0.75. mTime drops by one on each call until it reaches 0, which ends countdown mode.
			mTimeBar.value = (mMaxTime - mTime)/(float)mMaxTime;
			mTime --;
		}
		
	}
}
