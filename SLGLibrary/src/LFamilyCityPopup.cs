/*
 * Drives a city-war popup with a city list on one side and two tabs, a war-details view and an
 * earnings view. Start registers four model observers and builds the widgets. CommitData then
 * reads the popup's data object and picks a tab by its runtime type, fills the city list and
 * starts a countdown. The model's nowCityID is shared state: city clicks and tab clicks read and
 * update it, then ask the model for fresh data, and OnDestroy resets it to the user's place_id.
 * Countdown handlers are registered with UpdateManager and removed when they reach zero or when
 * the popup closes.
 */
using UnityEngine;

namespace SLGLibrary
{
    internal class LFamilyCityPopup : LSharpBehaviour
    {
		/// <summary>
		/// Owning FamilyCityPopup, taken from mScript in InitLSharp; its mData decides which tab
		/// CommitData shows.
		/// </summary>
		private FamilyCityPopup mMain;
		/// <summary>
		/// Last war list received through the "openCityWarAll" observer; UpdateTokenTimer
		/// decrements its TimeDown in place.
		/// </summary>
		private BattleCityWarInfoListValue tokenValue;
		private BattleCityInfoBaseListValue detailValue;
		private FamilyBattleCityIncomeInfoValue earningValue;

		private FamilyModel mModel;
		/// <summary>
		/// Current tab: 1 for details, 2 for earnings, and 0 until CommitData first runs.
		/// ChangeCity and the tab handlers branch on it.
		/// </summary>
		private int type;
		/// <summary>
		/// List entry of the selected city. CommitData sets it and ChangeCity replaces it, and
		/// ChangeCity dereferences it to clear the old selection.
		/// </summary>
		private FamilyBattleCityBaseData nowCityData;
		
		private GameObject goDetails;
		private GameObject goEarnings;

		private UILabel mLblTitle;
		private UILabel mLblDetails;
		private UILabel mLblEarnings;
		private UISprite mSprDetails; 
		private UISprite mSprEarnings;

		private UIListContent mList;
		private UIButton mBtnClose;
		
		private UIFamilyEM mFamilyEmAtk;
		private UIFamilyEM mFamilyEmDef;
		private UIFamilyEM mFamilyEmZige;
		private UILabel mLblDetailBtnDeclare;
		private UILabel mLblDetailBtnBuild;
		private UILabel mLblDetailBtnGoBattle;
		private UILabel mLblDetailBtnReport;
		private UILabel mLblDetailTime;
		private UILabel mLblDetailAtk;
		private UILabel mLblDetailCityName;
		private UIButton mBtnDetailDeclare;
		private UIButton mBtnDetailBuild;
		private UIButton mBtnDetailGoBattle;
		private UIButton mBtnDetailReport;
		private UIButton mBtnDesc;
		private UIListContent mListToken;
		private UISprite mSprCity;
		private UITexture mTexCityBack;
		private FamilyCityMessagePopup cityMessage;

		/// <summary>
		/// True while the city picture faces front and false while the message panel is shown;
		/// OnClickCity flips it on each click.
		/// </summary>
		private bool isShowCity = true;
		private TweenRotation mTextureTween;
		private TweenRotation mItemDescTween;
		
		private UILabel mLblEarningTitle;
		private UILabel mLblEarningNow;
		private UILabel mLblEarningNext;
		private UILabel mLblEarningTime;
		private UILabel mLblEarningNowTitle;
		private UILabel mLblEarningNextTitle;
		private UILabel mLblEarningTimeTitle;
		private UILabel mLblEarningSpecialTitle;
		private UILabel mLblEarningGet;
		private UIButton mBtnGet;
		private UISprite mSprPackage;
		private UISprite mSprEarningCity;
		private UILabel mLblEarningCityName;
		private UISprite mSprEarningPackage;
		
		protected override void InitLSharp(object data) 
		{
			base.InitLSharp (data);
			mMain = mScript as FamilyCityPopup;
		}
		
		/// <summary>
		/// The observers and all widget lookups happen here, before base.Start runs.
		/// </summary>
		protected override void Start ()
		{
			mModel = ModelManager.GetModel<FamilyModel> ();
			
			mModel.AddObserver("openCityWarAll", OpenFamilyCityWarAll);
			mModel.AddObserver("openCityRedy", OpenFamilyCityRedy);
			mModel.AddObserver("openCityReport", OpenFamilyCityReport);
			mModel.AddObserver("openCityAward", OpenFamilyCityAward);

			CreateNormal();
			CreateDetails();
			CreateEarnings();
			
			base.Start ();
		}
		
		private void CreateNormal()
		{
			goDetails = UnityHelper.GetObject(transform, "Details");
			goEarnings = UnityHelper.GetObject(transform, "Earnings");

			mLblTitle = UnityHelper.GetLabel (transform, "Title");
			mLblTitle.text = XmlModel.GetLanguage ("family_cityTitle");
			mLblDetails = UnityHelper.GetLabel (transform,"Toggle/Details/Label");
			mLblEarnings = UnityHelper.GetLabel (transform,"Toggle/Earnings/Label");
			// The two tab labels get different colour tags; CommitData swaps them so the active
			// tab always has the tag shown here on Details.
			mLblDetails.text= "[df7513]" + XmlModel.GetLanguage ("family_cityDetails")+"[-]";
			mLblEarnings.text= "[fcecb6]" + XmlModel.GetLanguage ("family_cityEarnings")+"[-]";
			mSprDetails = UnityHelper.GetSprite (transform, "Toggle/Details");
			mSprEarnings = UnityHelper.GetSprite (transform, "Toggle/Earnings");

			mBtnClose = UnityHelper.GetButton (transform, "Btn_close");
			EventDelegate.Add (mBtnClose.onClick, Close);

			UIEventListener.Get (mSprDetails.gameObject).onClick = ChangeToDetails;
			UIEventListener.Get (mSprEarnings.gameObject).onClick = ChangeToEarnings;
			
			// City list entries are FamilyBattleCityBaseData rows, and a selection in the list
			// reaches ChangeCity through eventHandler.
			mList = UnityHelper.GetObject (transform, "ListCity/List").GetComponent<UIListContent> ();
			mList.ItemRenderer = AssetManager.LoadAtModule ("FamilyCityItemRenderer", "Family");
			mList.DataProvider = new ListCollection ();
			mList.eventHandler = ChangeCity;

		}
		
		private void CreateDetails()
		{
			mFamilyEmAtk = UnityHelper.GetObject (transform, "Details/Token/Top/Right")
				.GetComponent<UIFamilyEM> ();
			mFamilyEmDef = UnityHelper.GetObject (transform, "Details/Token/Top/Left")
				.GetComponent<UIFamilyEM> ();
			mFamilyEmZige = UnityHelper.GetObject(transform, "Details/Token/Top/Zige")
				.GetComponent<UIFamilyEM> ();
			// The qualification emblem stays hidden until OpenFamilyCityWarAll finds no attacker
			// and a non-empty family list.
			mFamilyEmZige.gameObject.SetActive (false);
			mLblDetailBtnDeclare = UnityHelper.GetLabel (transform, "Details/BtnGroup/Btn_declareWar/Label");
			mLblDetailBtnBuild = UnityHelper.GetLabel (transform, "Details/BtnGroup/Btn_build/Label");
			mLblDetailBtnGoBattle = UnityHelper.GetLabel (transform, "Details/BtnGroup/Btn_gotoBattle/Label");
			mLblDetailBtnReport = UnityHelper.GetLabel (transform, "Details/BtnGroup/Btn_report/Label");
			mLblDetailTime = UnityHelper.GetLabel (transform, "Details/Time");
			mLblDetailAtk = UnityHelper.GetLabel (transform, "Details/Token/Top/Right/Label");
			mLblDetailCityName = UnityHelper.GetLabel (transform, "Details/CityBack/SprCity/Label");
			mSprCity = UnityHelper.GetSprite (transform, "Details/CityBack/SprCity");
			mTexCityBack = UnityHelper.GetObject (transform, "Details/CityBack").GetComponent<UITexture>();
			UIEventListener.Get (mTexCityBack.gameObject).onClick = OnClickCity;
			cityMessage = UnityHelper.Get<FamilyCityMessagePopup>(transform,"Details/FamilyCityMessagePopup");
			// Both the picture and the message panel call OnClickCity, so a click on whichever
			// face is showing flips the card back.
			UIEventListener.Get (cityMessage.gameObject).onClick = OnClickCity;
			mLblDetailBtnDeclare.text = XmlModel.GetLanguage ("family_cityWarMainGiveToken");
			mLblDetailBtnBuild.text = XmlModel.GetLanguage ("family_cityBuildCity");
			mLblDetailBtnGoBattle.text = XmlModel.GetLanguage ("family_cityGotoBattle");
			mLblDetailBtnReport.text = XmlModel.GetLanguage ("family_cityReport");
			mBtnDetailDeclare = UnityHelper.GetButton (transform, "Details/BtnGroup/Btn_declareWar");
			mBtnDetailBuild = UnityHelper.GetButton (transform, "Details/BtnGroup/Btn_build");
			mBtnDetailGoBattle = UnityHelper.GetButton (transform, "Details/BtnGroup/Btn_gotoBattle");
			mBtnDetailReport = UnityHelper.GetButton (transform, "Details/BtnGroup/Btn_report");
			mBtnDesc = UnityHelper.GetButton (transform, "Details/Btn");
			EventDelegate.Add (mBtnDetailDeclare.onClick, OnClickGiveToken);
			EventDelegate.Add (mBtnDetailBuild.onClick, OnClickBuild);
			EventDelegate.Add (mBtnDetailGoBattle.onClick, OnClickGotoBattle);
			EventDelegate.Add (mBtnDetailReport.onClick, OnClickReport);
			EventDelegate.Add (mBtnDesc.onClick, OnClickDesc);
			mListToken = UnityHelper.GetObject (transform, "Details/Token/Bottom/ListToken/List")
				.GetComponent<UIListContent> ();
			mListToken.DataProvider = new ListCollection ();
			// Token rows are BattleCityFamilyInfoData items, built in OpenFamilyCityWarAll.
			mListToken.ItemRenderer = AssetManager.LoadAtModule ("FamilyCityWarItemRenderer", "Family");
		}
		
		private void CreateEarnings()
		{
			mLblEarningTitle = UnityHelper.GetLabel(transform,"Earnings/Message/Title");
			mLblEarningNow = UnityHelper.GetLabel(transform,"Earnings/Message/NowEarning");
			mLblEarningNext = UnityHelper.GetLabel(transform,"Earnings/Message/NextEarning");
			mLblEarningTime = UnityHelper.GetLabel(transform,"Earnings/Message/Time");
			mLblEarningNowTitle = UnityHelper.GetLabel(transform,"Earnings/Message/NowEarningTitle");
			mLblEarningNextTitle = UnityHelper.GetLabel(transform,"Earnings/Message/NextEarningTitle");
			mLblEarningTimeTitle = UnityHelper.GetLabel(transform,"Earnings/Message/TimeTitle");
			mLblEarningSpecialTitle = UnityHelper.GetLabel(transform,"Earnings/Message/SpecialEarningTitle");
			mLblEarningNowTitle.text = XmlModel.GetLanguage("family_cityEarningNow");
			mLblEarningNextTitle.text = XmlModel.GetLanguage("family_cityEarningNext");
			mLblEarningTimeTitle.text = XmlModel.GetLanguage("family_cityEarningTime");
			mLblEarningSpecialTitle.text = XmlModel.GetLanguage("family_cityEarningSpecial");
			mLblEarningGet = UnityHelper.GetLabel(transform,"Earnings/BtnGroup/Btn_get/Label");
			mLblEarningGet.text = XmlModel.GetLanguage("family_cityEarningGet");
			mLblEarningTitle.text = XmlModel.GetLanguage("family_cityEarningTitle");
			mBtnGet = UnityHelper.GetButton(transform,"Earnings/BtnGroup/Btn_get");
			// mSprPackage and mSprEarningPackage look up the same path. One is shown or hidden in
			// CommitData, and the other gets the click handler.
			mSprPackage = UnityHelper.GetSprite(transform,"Earnings/Package");
			mSprEarningCity = UnityHelper.GetSprite(transform,"Earnings/SprCity");
			mLblEarningCityName = UnityHelper.GetLabel(transform,"Earnings/SprCity/Label");
			mSprEarningPackage = UnityHelper.GetSprite(transform,"Earnings/Package");
			UIEventListener.Get(mSprEarningPackage.gameObject).onClick = OnClickPackage;
			EventDelegate.Add (mBtnGet.onClick, OnClickGet);
		}
		
		private void OnClickCity(GameObject go)
		{
			// The message panel is refreshed from the popup's data before either flip direction,
			// so the back face always shows current content.
			cityMessage.SetData(mMain.mData);

			if(isShowCity)
			{
				isShowCity=false;
				// The picture turns from 0 to 117.5 degrees on Y over 0.25 s. The panel then
				// starts at -62.5, which is 117.5 - 180, so it picks up edge-on where the picture
				// left off and eases to about 0.
				mTexCityBack.transform.localRotation = Quaternion.Euler (0, 0, 0);
				mTextureTween = TweenRotation.Begin(mTexCityBack.gameObject,0.25f,Quaternion.Euler(0,117.5f,0));
				mTextureTween.method = UITweener.Method.EaseIn;
				// The trailing true makes this a one-shot handler. Without it, every flip would
				// add another finish callback to the reused tween.
				EventDelegate.Add(mTextureTween.onFinished, ()=> {
					mTexCityBack.gameObject.SetActive(false);
					cityMessage.gameObject.SetActive(true);
					cityMessage.transform.localRotation = Quaternion.Euler (0, -62.5f, 0);
					mItemDescTween = TweenRotation.Begin(cityMessage.gameObject,0.25f,Quaternion.Euler(0,-0.01f,0));
					mItemDescTween.method = UITweener.Method.EaseOut;
				}, true);
			    
			}
			else
			{
				isShowCity=true;
				cityMessage.transform.localRotation = Quaternion.Euler (0, 0, 0);
				mItemDescTween = TweenRotation.Begin(cityMessage.gameObject,0.25f,Quaternion.Euler(0,117.5f,0));
				mItemDescTween.method = UITweener.Method.EaseIn;
				EventDelegate.Add(mItemDescTween.onFinished, ()=> {
					cityMessage.gameObject.SetActive(false);
					mTexCityBack.gameObject.SetActive(true);
					mTexCityBack.transform.localRotation = Quaternion.Euler (0, -62.5f, 0);
					mTextureTween = TweenRotation.Begin(mTexCityBack.gameObject,0.25f,Quaternion.Euler(0,-0.01f,0));
					mTextureTween.method = UITweener.Method.EaseOut;
				}, true);
			}
             
		}

		private void OpenFamilyCityWarAll(object data)
		{
			// The type check ignores any other payload sent under this event name.
			if(data != null&&data is BattleCityWarInfoListValue)
			{
				tokenValue = data as BattleCityWarInfoListValue;
				// The handler is removed before it is added, so repeated war-list updates never
				// register the countdown twice.
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTokenTimer);
				UpdateManager.GetInstance().AddTimerHandler(UpdateTokenTimer);
				mListToken.DataProvider.Clear();

				if(tokenValue.Flist !=null && tokenValue.Flist.Length >0)
				{
					for (int i = 0; i < tokenValue.Flist.Length; i++) {
						BattleCityFamilyInfoData fData = new BattleCityFamilyInfoData();
						fData.value = tokenValue.Flist[i];
						// Rows get a 1-based index, so the first family is shown as 1.
						fData.index = i+1;
						mListToken.DataProvider.Add(fData);
						// The go-to-battle button gets a flag when the user's family name is in
						// the list and the countdown is already 0.
						if(tokenValue.Flist[i].Family_name == GlobalModel.GetUser().family_name && tokenValue.TimeDown == 0)
						{
							CityController.AddFlag(mBtnDetailGoBattle.transform, 70, 20, "flag");
						}
					}
				}

				// A defender with a name but no emblem id gets a fixed emblem string in its place.
				if(tokenValue.DfList.Family_name!="" && tokenValue.DfList.Family_huId=="")
				{
					mFamilyEmDef.SetData("13,11,20", tokenValue.DfList.Family_name);
				}
				else
				{
					mFamilyEmDef.SetData(tokenValue.DfList.Family_huId, tokenValue.DfList.Family_name);
				}

				mFamilyEmZige.gameObject.SetActive (false);
				// With no attacking family, the attacker slot shows an empty emblem and the "not
				// at family" text. If any family is listed, the first one is shown as the
				// qualification holder and the label text changes to match.
				if(tokenValue.AkList.Family_name=="")
				{
					mFamilyEmAtk.SetData("", tokenValue.AkList.Family_name);
					mLblDetailAtk.text = XmlModel.GetLanguage("family_cityWarMainNotAtFamily");

					if(tokenValue.Flist !=null && tokenValue.Flist.Length >0)
					{
						mFamilyEmZige.gameObject.SetActive (true);
						mFamilyEmZige.SetData(tokenValue.Flist[0].Family_huId,tokenValue.Flist[0].Family_name);
						mLblDetailAtk.text = XmlModel.GetLanguage("family_cityCityZige");
					}
				}
				else
				{
					mFamilyEmAtk.SetData(tokenValue.AkList.Family_huId, tokenValue.AkList.Family_name);
				}
				cityMessage.SetFamilyMsg(tokenValue);
			}
		}
		
		private void UpdateTokenTimer()
		{
			// Each tick lowers TimeDown by one and redraws the label. At 0 or below, the handler
			// removes itself and clears the text.
			if(tokenValue.TimeDown <= 0)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateTokenTimer);
				mLblDetailTime.text = "";
			}
			else
			{
				tokenValue.TimeDown--;
				mLblDetailTime.text = TimeHelper.GetStringAllHour(tokenValue.TimeDown);
			}
		}

		private void OpenFamilyCityRedy (object data)
		{
			FamilyCityRedyPopup.Show (data as BattleCityApplyInfoListValue, null, gameObject.transform);
		}

		private void OpenFamilyCityReport (object data)
		{
			FamilyCityReportPopup.Show (data as BattleCityReportInfoListValue, null, gameObject.transform);
		}

		private void OpenFamilyCityAward (object data)
		{
			FamilyTianxiaAwardPopup.Show(data as FamilyBattleTeamAwardValue);
		}

		/// <summary>
		/// A click on the city already selected is ignored. Otherwise nowCityID is updated first,
		/// because the request for the current tab reads it.
		/// </summary>
		private void ChangeCity(string str,object data)
		{
			FamilyBattleCityBaseData cData = data as FamilyBattleCityBaseData;
			if (cData.Value.Cityid == mModel.nowCityID) {
				return;
			}
			mModel.nowCityID = cData.Value.Cityid;
			if (type == 1) {
				mModel.RequestOpenCityWar (mModel.nowCityID);
			} else {
				mModel.RequestOpenCityWarEarning (mModel.nowCityID);
			}
			// Both the new and the old entry go through UpdateItem so the list redraws both
			// selection states.
			cData.isSelected = true;
			mList.DataProvider.UpdateItem (cData);
			nowCityData.isSelected = false;
			mList.DataProvider.UpdateItem (nowCityData);
			nowCityData = cData;
		}

		/// <summary>
		/// Does nothing when Details is already the current tab. Otherwise it requests details for
		/// nowCityID; the tab appears once the new data reaches CommitData.
		/// </summary>
		private void ChangeToDetails(GameObject go)
		{
			if (type == 1) {
				return;
			}
			mModel.RequestOpenCityWar (mModel.nowCityID);
			AudioManager.PlaySound ("switch_interface");
		}
		
		private void ChangeToEarnings(GameObject go)
		{
			if (type == 2) {
				return;
			}
			mModel.RequestOpenCityWarEarning (mModel.nowCityID);
			AudioManager.PlaySound ("switch_interface");
		}

		private void OnClickReport()
		{
			AudioManager.PlayButtonSound ();
			mModel.RequestOpenCityWarReport (mModel.nowCityID);
		}
		
		private void OnClickDesc()
		{
			AudioManager.PlayButtonSound ();
			// Stored descriptions hold a literal backslash-n, which is turned into real line
			// breaks here.
			LabelScrollPopup.Show(XmlModel.GetLanguage("family_cityDesc").Replace("\\n","\n"), XmlModel.GetLanguage("family_cityWarMainBtnDesc"));
		}

		private void OnClickDeclareWar()
		{
			AudioManager.PlayButtonSound();
			mModel.RequestOpenCityWarAllFamily (mModel.nowCityID);
		}

		private void OnClickGiveToken()
		{
			AudioManager.PlayButtonSound ();
			// Handing over tokens needs CurOrder above 0 and a city flag below 2. Otherwise the
			// alert text key ends with the flag value, so flag 3 reads
			// "family_cityWarCannotGiveToken3".
			if (tokenValue.CurOrder > 0) {
				if (nowCityData.Value.Cityflag < 2) {
					FamilyCityGiveTokenPopup.Show (tokenValue.CurOrder);
				} else {
					Alert.Show (XmlModel.GetLanguage ("family_cityWarCannotGiveToken" + nowCityData.Value.Cityflag), XmlModel.GetLanguage ("family_hint"));
				}
			} else {
				Alert.Show (XmlModel.GetLanguage ("family_cityWarLessToken"), XmlModel.GetLanguage ("family_hint"));
			}
		}

		private void OnClickBuild()
		{
			AudioManager.PlayButtonSound ();
			// When the setting is on, a cost confirmation comes first and the gold check runs only
			// after a reply of 1. When it is off, the gold check runs at once.
			if (SettingConfig.isGoldRepairCity) {
				GoldAlert.Show(SettingConfig.isGoldRepairCity, XmlModel.GetLanguage("family_cityCityBuildCost"),XmlModel.GetLanguage("family_hint"),3,null,(int args)=>{
					if(args==1){
						// A balance below 5 gold asks to open the pay module. Confirming hides the
						// current modules, shows "Pay" and closes this popup.
						if (GlobalModel.GetUser ().gold >= 5) {
							mModel.RequestBuildCity (mModel.nowCityID);
						} else {
							Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, (int Detail) => {
								if (Detail == 1) {
									ModuleManager.Hide();
									ModuleManager.Show("Pay");
									Close ();
								}
							}, "com_confirm", "com_cancel");
							alert.LabelYes = XmlModel.GetLanguage ("under_pay");
						}
					}
				});
			} else {
				if (GlobalModel.GetUser ().gold >= 5) {
					mModel.RequestBuildCity (mModel.nowCityID);
				} else {
					Alert alert = Alert.Show (XmlModel.GetLanguage ("under_payTip"), null, 2, null, (int Detail) => {
						if (Detail == 1) {
							ModuleManager.Hide();
							ModuleManager.Show("Pay");
							Close ();
						}
					}, "com_confirm", "com_cancel");
					alert.LabelYes = XmlModel.GetLanguage ("under_pay");
				}
			}
		}

		private void OnBuildCity(int args)
		{
			if (args == 1) {
				mModel.RequestBuildCity (mModel.nowCityID);
			}
		}

		private void OnClickGotoBattle()
		{
			AudioManager.PlayButtonSound ();
			// The flag added in OpenFamilyCityWarAll is removed on every click, whether or not
			// entry is allowed.
			CityController.RemoveFlag(mBtnDetailGoBattle.transform);
			// Entry is requested only when the city flag is 2 or more and the city's open_point
			// equals that of the user's own place; every other case shows the same alert.
			if (nowCityData.Value.Cityflag >= 2) {
				if ((XmlModel.Get ("XmlBuild", nowCityData.Value.Cityid) as XmlBuild).open_point == 
				    (XmlModel.Get ("XmlBuild", GlobalModel.GetUser ().place_id) as XmlBuild).open_point) {
					mModel.RequestOpenCityApply (mModel.nowCityID);
				} else {
					Alert.Show (XmlModel.GetLanguage ("family_cityCityCannotGotoBattle"),"",1,null,
					            null,"com_confirm","com_cancel");
				}
			} else {
				Alert.Show (XmlModel.GetLanguage ("family_cityCityCannotGotoBattle"),"",1,null,
				            null,"com_confirm","com_cancel");
			}
		}

		private void OnClickGet()
		{
			AudioManager.PlayButtonSound();
			mModel.RequestGetEarning (mModel.nowCityID);
		}

		private void OnClickPackage(GameObject go)
		{
			FamilyCityBoxPopup.Show ();
		}
		
		/// <summary>
		/// Rebuilds the whole view from mMain.mData. The timers of both tabs are removed first so a
		/// tab switch leaves only one countdown running.
		/// </summary>
		protected void CommitData()
		{
			if(mMain.mData!=null)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateDetailsTimer);
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEarningsTimer);
				// City picture and name come from the XmlBuild entry of nowCityID and are written
				// to both tabs.
				XmlBuild bData = XmlModel.Get ("XmlBuild",mModel.nowCityID) as XmlBuild;
				mSprCity.spriteName = bData.skin;
				mLblDetailCityName.text = bData.name;
				mSprEarningCity.spriteName = bData.skin;
				mLblEarningCityName.text = bData.name;
				if(mMain.mData is BattleCityInfoBaseListValue)
				{
					type = 1;
					goDetails.gameObject.SetActive (true);
					goEarnings.gameObject.SetActive (false);
					mSprDetails.spriteName="tab4";
					mSprEarnings.spriteName="tab3";
					mLblDetails.text= "[df7513]" + XmlModel.GetLanguage ("family_cityDetails")+"[-]";
					mLblEarnings.text= "[fcecb6]" + XmlModel.GetLanguage ("family_cityEarnings")+"[-]";
					detailValue = mMain.mData as BattleCityInfoBaseListValue;
					UpdateManager.GetInstance().AddTimerHandler(UpdateDetailsTimer);
					// The build button replaces the token button when IsMain is 1; they are never
					// shown together.
					if (detailValue.IsMain == 1) {
						mBtnDetailBuild.gameObject.SetActive (true);
						mBtnDetailDeclare.gameObject.SetActive (false);
					} else {
						mBtnDetailBuild.gameObject.SetActive (false);
						mBtnDetailDeclare.gameObject.SetActive (true);
					}
					mList.DataProvider.Clear ();
					for (int i = 0; i < detailValue.CityInfo.Length; i++) {
						FamilyBattleCityBaseData sData = new FamilyBattleCityBaseData ();
						int playerCityId = GlobalModel.GetUser ().place_id;
						XmlBuild xData = XmlModel.Get ("XmlBuild", detailValue.CityInfo [i].Cityid) as XmlBuild;
						XmlBuild xDataPlayer = XmlModel.Get ("XmlBuild", playerCityId) as XmlBuild;
						sData.Value = detailValue.CityInfo [i];
						// nowCityData is set before the open_point filter, so the selected city is
						// tracked even when its row is left out of the list.
						if (detailValue.CityInfo [i].Cityid == mModel.nowCityID) {
							sData.isSelected = true;
							nowCityData = sData;
						}
						// Only cities whose open_point is not above that of the user's place are
						// listed.
						if(xData.open_point <= xDataPlayer.open_point)
						{
							mList.DataProvider.Add (sData);
						}
					}
					// When the selected city id is above this threshold, the list springs to a
					// fixed offset 0.2 s later, after it has laid out.
					if (nowCityData.Value.Cityid > 13000005) {
						UIDelayCall.Begin(gameObject,0.2f,()=>{UIScrollView sv=mList.transform.parent.GetComponent<UIScrollView>();SpringPanel.Begin(sv.panel.cachedGameObject,new Vector3(-402,430),80);});
					}
					cityMessage.SetData(mMain.mData);
					// The war-family list is requested right away, and the reply arrives through
					// the "openCityWarAll" observer.
					mModel.RequestOpenCityWarAllFamily (mModel.nowCityID);
				}
				else if(mMain.mData is FamilyBattleCityIncomeInfoValue)
				{
					type = 2;
					goDetails.gameObject.SetActive (false);
					goEarnings.gameObject.SetActive (true);
					mSprDetails.spriteName="tab3";
					mSprEarnings.spriteName="tab4";
					mLblDetails.text= "[fcecb6]" + XmlModel.GetLanguage ("family_cityDetails")+"[-]";
					mLblEarnings.text= "[df7513]" + XmlModel.GetLanguage ("family_cityEarnings")+"[-]";
					earningValue = mMain.mData as FamilyBattleCityIncomeInfoValue;
					mLblEarningNow.text = GetBuff(earningValue.List_vo.CurHour);
					mLblEarningNext.text = GetBuffNext(earningValue.List_vo.CurHour);
					// Runs once immediately so the time label is filled before the first tick.
					UpdateEarningsTimer();
					UpdateManager.GetInstance().AddTimerHandler(UpdateEarningsTimer);
					mList.DataProvider.Clear ();
					for (int i = 0; i < earningValue.City_info.Length; i++) {
						FamilyBattleCityBaseData sData = new FamilyBattleCityBaseData ();
						int playerCityId = GlobalModel.GetUser ().place_id;
						XmlBuild xData = XmlModel.Get ("XmlBuild", earningValue.City_info [i].Cityid) as XmlBuild;
						XmlBuild xDataPlayer = XmlModel.Get ("XmlBuild", playerCityId) as XmlBuild;
						sData.Value = earningValue.City_info [i];
						if (earningValue.City_info [i].Cityid == mModel.nowCityID) {
							sData.isSelected = true;
							nowCityData = sData;
						}
						if (xData.open_point <= xDataPlayer.open_point) {
							mList.DataProvider.Add (sData);
						}
					}
					if (nowCityData.Value.Cityid > 13000005) {
						UIDelayCall.Begin (gameObject, 0.2f, () => {
							UIScrollView sv = mList.transform.parent.GetComponent<UIScrollView> ();
							SpringPanel.Begin (sv.panel.cachedGameObject, new Vector3 (-402, 430), 80);
						});
					}
					// The special-earning title and package show only for city ids above the same
					// threshold used for scrolling.
					if(mModel.nowCityID > 13000005)
					{
						mLblEarningSpecialTitle.gameObject.SetActive(true);
						mSprPackage.gameObject.SetActive(true);
					}
					else
					{
						mLblEarningSpecialTitle.gameObject.SetActive(false);
						mSprPackage.gameObject.SetActive(false);
					}
				}
			}
		}
	
		/// <summary>
		/// time_award holds entries split by '|', each "start,end,value" with inclusive hours. For
		/// "0,7,a|8,15,b|16,23,c", hour 10 returns "b". Hour 24 or above counts as 0, and an hour
		/// matching no entry returns "".
		/// </summary>
		private string GetBuff(int Hour)
		{
			if(Hour >=24)
			{
				Hour = 0;
			}
			XmlCityGain xCityGain = XmlModel.Get ("XmlCityGain", mModel.nowCityID) as XmlCityGain;
			string[] xArray = (xCityGain.time_award).Split('|');
			foreach (string sub in xArray) 
			{
				string[] tempArray = sub.Split(',');
				if(Hour >= int.Parse(tempArray[0]) && Hour<=int.Parse(tempArray[1]))
				{
					return tempArray[2];
				}
			}
			return "";
		}

		private string GetBuffNext(int Hour)
		{
			// maxTime is the index of the last entry. With three entries it is 2.
			int maxTime = (XmlModel.Get ("XmlCityGain", mModel.nowCityID) as XmlCityGain).time_award.Split('|').Length - 1;
			int outTime = 0;
			XmlCityGain xCityGain = XmlModel.Get ("XmlCityGain", mModel.nowCityID) as XmlCityGain;
			string[] xArray = (xCityGain.time_award).Split('|');
			for (int i = 0; i < xArray.Length; i++) {
				string[] tempArray = xArray[i].Split(',');
				if(Hour >=int.Parse(tempArray[0])&&Hour<=int.Parse(tempArray[1]))
				{
					// The entry after the last match is chosen. In the three-entry example, hour
					// 10 matches index 1 and returns "c". Hour 20 gives 3, which is above maxTime,
					// so it wraps to 0 and returns "a". An hour matching nothing also returns
					// entry 0.
					outTime = i+1;
				}
			}
			if(outTime>maxTime)
			{
				outTime = 0;
			}
			return xArray[outTime].Split(',')[2];
		}

		private void UpdateDetailsTimer()
		{
			// Only counts CutDown down; nothing in this class displays it. The handler removes
			// itself at 0.
			if(detailValue.CutDown <= 0)
			{
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateDetailsTimer);
			}
			else
			{
				detailValue.CutDown --;
			}
		}
		
		private void UpdateEarningsTimer()
		{
			// RemainTime is lowered in the received data itself, and the label is cleared when it
			// reaches 0.
			if(earningValue.List_vo.RemainTime <= 0)
			{
				mLblEarningTime.text ="";
				UpdateManager.GetInstance().RemoveTimerHandler(UpdateEarningsTimer);
			}
			else
			{
				earningValue.List_vo.RemainTime --;
				mLblEarningTime.text = TimeHelper.GetStringAllHour(earningValue.List_vo.RemainTime);
			}
		}
		
		private void Open(Transform parent = null)
		{
			PopupManager.AddPopup (gameObject, true, true, parent);
		}
		
		/// <summary>
		/// All three countdowns are removed so none keep ticking after the popup is gone, and the
		/// static instance is cleared before the popup is removed.
		/// </summary>
		private void Close()
		{
			AudioManager.PlayCloseSound();
			UpdateManager.GetInstance ().RemoveTimerHandler(UpdateTokenTimer);
			UpdateManager.GetInstance ().RemoveTimerHandler(UpdateDetailsTimer);
			UpdateManager.GetInstance ().RemoveTimerHandler(UpdateEarningsTimer);
			FamilyCityPopup.mInstance = null;
			PopupManager.RemovePopup (gameObject, true);
		}
		
		/// <summary>
		/// Removes the observers added in Start, then resets nowCityID to the user's place_id so
		/// the next opening starts at that city.
		/// </summary>
		protected override void OnDestroy()
		{
			if(mModel!=null)
			{
				mModel.RemoveObserver("openCityWarAll", OpenFamilyCityWarAll);
				mModel.RemoveObserver("openCityRedy", OpenFamilyCityRedy);
				mModel.RemoveObserver("openCityReport", OpenFamilyCityReport);
				mModel.RemoveObserver("openCityAward", OpenFamilyCityAward);
			}
			mModel.nowCityID = GlobalModel.GetUser().place_id;
		}
	}
}
