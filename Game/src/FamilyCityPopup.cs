/*
 * Singleton popup for family city battles. It shows a selectable city list and two tabs: a details
 * tab with the attacking and defending families, a token list, a countdown and inspire buttons,
 * and an earnings tab with reward text and a settlement countdown. Show stores a data object and
 * calls InvalidNow. CommitData then picks the tab from that object's runtime type, rebuilds the
 * city list around FamilyModel.nowCityID and sets the red dots. Clicks send requests through
 * FamilyModel, and the model notifications registered in Start fill in the war info or open child
 * popups. Close resets the model's red-dot state arrays, and OnDestroy resets nowCityID and
 * removes the observers.
 */
using UnityEngine;

/// <summary>
/// 家族帮派城市数据弹窗类
/// </summary>
public class FamilyCityPopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// The one live instance, set by Show and cleared by Close, so a second Show reuses the open
	/// popup instead of creating another.
	/// </summary>
	public static FamilyCityPopup mInstance;
	/// <summary>
	/// Last value passed to Show. CommitData branches on its runtime type:
	/// BattleCityInfoBaseListValue selects the details tab and FamilyBattleCityIncomeInfoValue
	/// selects the earnings tab. Any other non-null type only refreshes the city picture and names.
	/// </summary>
	public object mData;

	/// <summary>
	/// Kept after OpenFamilyCityWarAll so that the timer, the token button, the inspire animation
	/// and the go-to-battle check can read it. Its TimeDown field is decremented in place by
	/// UpdateTokenTimer.
	/// </summary>
	private BattleCityWarInfoListValue tokenValue;//令牌数据
	private BattleCityInfoBaseListValue detailValue;//详细数据
	private FamilyBattleCityIncomeInfoValue earningValue;//增益数据

	private FamilyModel mModel;
	/// <summary>
	/// 1 while the details tab is shown and 2 while the earnings tab is shown; only CommitData sets
	/// it. It is 0 before the first commit, so ChangeCity at that point takes the earnings request
	/// branch.
	/// </summary>
	private int type;//标签类型
	/// <summary>
	/// List entry of the selected city. ChangeCity clears its isSelected flag when another city is
	/// picked. It is replaced whenever CommitData rebuilds the list and finds the matching city.
	/// </summary>
	private FamilyBattleCityBaseData nowCityData;//当前选择的城市数据
	
	#region 组件
	private GameObject goDetails;//详细数据组件
	private GameObject goEarnings;//战利数据组件

	private UILabel mLblTitle;//标题组件
	private UILabel mLblDetails;//详细位置组件
	private UILabel mLblEarnings;//战利位置组件

	private UISprite mSprDetails;//详细按钮组件
	private UISprite mSprEarnings;//战利按钮组件

	private UIListContent mList;//城市列表
	private UIButton mBtnClose;//关闭按钮

	//详细组件
	private UIFamilyEM mFamilyEmAtk;//进攻帮派组件
	private UIFamilyEM mFamilyEmDef;//防守帮派组件
	private UIFamilyEM mFamilyEmZige;//城主组件

	private UILabel mLblDetailBtnDeclare;//宣战取地块按钮字
	private UILabel mLblDetailBtnBuild;//建造按钮字
	private UILabel mLblDetailBtnGoBattle;//参战按钮字
	private UILabel mLblDetailBtnReport;//战报按钮字

	private UILabel mLblDetailTime;//时间
	private UILabel mLblDetailAtk;//无进攻帮派
	private UILabel mLblDetailCityName;//城市名称
	
	private UIButton mBtnDetailDeclare;//宣战按钮
	private UIButton mBtnDetailBuild;//建造按钮
	private UIButton mBtnDetailGoBattle;//进攻按钮
	private UIButton mBtnDetailReport;//战报按钮
	private UIButton mBtnDesc;//说明按钮

	private UIListContent mListToken;//令牌列表

	//城市组件
	private UISprite mSprCity;//城市图片
	private UITexture mTexCityBack;//城市底图

	//城市弹窗
	private FamilyCityMessagePopup cityMessage;

	//城市详细转换动画
	private TweenRotation mTextureTween;//城市整体偏转动画
	private TweenRotation mItemDescTween;//城市信息整体偏转动画

	//鼓舞组件
	private GameObject mGoInspire;//鼓舞按钮底座
	private UIButton mBtnInspireGold;//金币鼓舞按钮
	private UIButton mBtnInspireDiamond;//钻石鼓舞按钮
	private UILabel mLblInspireGold;//鼓舞金币数
	private UILabel mLblInspireDiamond;//鼓舞钻石数
	private UILabel mLblInspireAtkDfTitle;//鼓舞字
	private UILabel mLblInspireAtkDfNum;//鼓舞百分比
	private UILabel mLblInspireAtkAkTitle;//鼓舞字
	private UILabel mLblInspireAtkAkNum;//鼓舞百分比
	private UILabel mLblZigeTips;//圣城子占提示

	//福利组件
	private UILabel mLblEarningTitle;//战利品标题
	private UILabel mLblEarningNow;//当前战利品
	private UILabel mLblEarningTime;//战利品结算时间
	private UILabel mLblEarningNowTitle;//当前战利品标题
	private UILabel mLblEarningTimeTitle;//战利品结算时间标题
	private UILabel mLblEarningSpecialTitle;//特殊战利品标题
	private UILabel mLblEarningGet;//领取按钮字
	private UIButton mBtnGet;//领取战利品按钮
	private UISprite mSprPackage;//礼包按钮
	private UISprite mSprEarningCity;//城市图片
	private UILabel mLblEarningCityName;//城市名称
	private UISprite mSprEarningPackage;//福利领取列表按钮
	#endregion

	private UISprite mSprPointTopLeft;//左上红点
	private UISprite mSprPointTopRight;//右上红点
	private UISprite mSprPointGoBattle;//进攻按钮红点
	private UISprite mSprPointBuff;//获取buff按钮红点

	/// <summary>
	/// True while the city picture is in front and false while the city message panel is.
	/// OnClickCity flips it as soon as the click arrives, before the flip animation ends.
	/// </summary>
	private bool isShowCity = true;//判断当前是否显示城市底图

	#region 初始化组件
	//初始化
	protected override void Start()
	{		
		// Observers are added here and removed by the same names and handlers in OnDestroy; the
		// two lists must stay in step.
		mModel = ModelManager.GetModel<FamilyModel>();

		//监听数据通知
		mModel.AddObserver("openCityWarAll", OpenFamilyCityWarAll);
		mModel.AddObserver("openCityRedy", OpenFamilyCityRedy);
		mModel.AddObserver("openCityReport", OpenFamilyCityReport);
		mModel.AddObserver("openCityAward", OpenFamilyCityAward);
		mModel.AddObserver("changeCityAtk", ChangeCityAtk);

		//初始化
		CreateNormal();
		CreateDetails();
		CreateEarnings();

		mSprPointTopLeft = UnityHelper.GetSprite(this.transform, "Toggle/Details/Point");
		mSprPointTopRight = UnityHelper.GetSprite(this.transform, "Toggle/Earnings/Point");

		mSprPointGoBattle = UnityHelper.GetSprite(this.transform, "Details/BtnGroup/Btn_gotoBattle/Point");
		mSprPointBuff = UnityHelper.GetSprite(this.transform , "Earnings/BtnGroup/Btn_get/Point");

		base.Start();
	}

	//初始化常规组件
	void CreateNormal()
	{
		//获取组件
		goDetails = UnityHelper.GetObject(this.transform, "Details");
		goEarnings = UnityHelper.GetObject(this.transform, "Earnings");
		
		mLblTitle = UnityHelper.GetLabel(this.transform, "Title");
		mLblTitle.text = XmlModel.GetLanguage("family_cityTitle");
		mLblDetails = UnityHelper.GetLabel(this.transform, "Toggle/Details/Label");
		mLblEarnings = UnityHelper.GetLabel(this.transform, "Toggle/Earnings/Label");

		// The details tab starts highlighted with the "[df7513]" tint and the earnings tab starts
		// with "[fcecb6]". CommitData swaps these tints together with the tab sprites.
		mLblDetails.text = "[df7513]" + XmlModel.GetLanguage("family_cityDetails") + "[-]";
		mLblEarnings.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityEarnings") + "[-]";

		mSprDetails = UnityHelper.GetSprite(this.transform, "Toggle/Details");
		mSprEarnings = UnityHelper.GetSprite(this.transform, "Toggle/Earnings");

		mBtnClose = UnityHelper.GetButton(this.transform, "Btn_close");

		//监听关闭按钮
		EventDelegate.Add(mBtnClose.onClick, Close);

		//监听组件
		UIEventListener.Get(mSprDetails.gameObject).onClick = ChangeToDetails;
		UIEventListener.Get(mSprEarnings.gameObject).onClick = ChangeToEarnings;

		//城市列表配置
		mList = UnityHelper.Get<UIListContent>(this.transform, "ListCity/List");
		mList.ItemRenderer = AssetManager.LoadAtModule("FamilyCityItemRenderer","Family");
		mList.DataProvider = new ListCollection();
		// Selecting a list item routes to ChangeCity with the item's FamilyBattleCityBaseData.
		mList.eventHandler = ChangeCity;
	}
	//初始化详细
	void CreateDetails()
	{
		//进攻帮派组件
		mFamilyEmAtk = UnityHelper.Get<UIFamilyEM>(this.transform, "Details/Token/Top/Right");
		//防守帮派组件
		mFamilyEmDef = UnityHelper.Get<UIFamilyEM>(this.transform, "Details/Token/Top/Left");
		//圣城子占组件
		mFamilyEmZige = UnityHelper.Get<UIFamilyEM>(this.transform, "Details/Token/Top/Zige");
		// The city-owner emblem stays hidden until OpenFamilyCityWarAll finds no attacker but at
		// least one family in Flist.
		mFamilyEmZige.gameObject.SetActive(false);

		//按钮文本组件
		mLblDetailBtnDeclare = UnityHelper.GetLabel(this.transform, "Details/BtnGroup/Btn_declareWar/Label");
		mLblDetailBtnBuild = UnityHelper.GetLabel(this.transform, "Details/BtnGroup/Btn_build/Label");
		mLblDetailBtnGoBattle = UnityHelper.GetLabel(this.transform, "Details/BtnGroup/Btn_gotoBattle/Label");
		mLblDetailBtnReport = UnityHelper.GetLabel(this.transform, "Details/BtnGroup/Btn_report/Label");

		//攻守时间组件
		mLblDetailTime = UnityHelper.GetLabel(this.transform, "Details/Time");
		//无进攻帮派组件
		mLblDetailAtk = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Right/Label");
		//城市名称组件
		mLblDetailCityName = UnityHelper.GetLabel(this.transform, "Details/CityBack/LblCity");
		//城市图片组件
		mSprCity = UnityHelper.GetSprite(this.transform, "Details/CityBack/SprCity");
		//城市底图组件
		mTexCityBack = UnityHelper.Get<UITexture>(this.transform,"Details/CityBack");
		//监听城市图事件
		UIEventListener.Get(mTexCityBack.gameObject).onClick = OnClickCity;

		//城市弹窗
		cityMessage = UnityHelper.Get<FamilyCityMessagePopup>(this.transform, "Details/FamilyCityMessagePopup");
		//监听城市弹窗区域
		UIEventListener.Get(cityMessage.gameObject).onClick = OnClickCity;

		mLblDetailBtnDeclare.text = XmlModel.GetLanguage("family_cityWarMainGiveToken");
		mLblDetailBtnBuild.text = XmlModel.GetLanguage("family_cityBuildCity");
		mLblDetailBtnGoBattle.text = XmlModel.GetLanguage("family_cityGotoBattle");
		mLblDetailBtnReport.text = XmlModel.GetLanguage("family_cityReport");

		//按钮组件
		mBtnDetailDeclare = UnityHelper.GetButton(this.transform, "Details/BtnGroup/Btn_declareWar");
		mBtnDetailBuild = UnityHelper.GetButton(this.transform, "Details/BtnGroup/Btn_build");
		mBtnDetailGoBattle = UnityHelper.GetButton(this.transform, "Details/BtnGroup/Btn_gotoBattle");
		mBtnDetailReport = UnityHelper.GetButton(this.transform, "Details/BtnGroup/Btn_report");
		mBtnDesc = UnityHelper.GetButton(this.transform, "Details/Btn");

		//监听按钮事件
		EventDelegate.Add(mBtnDetailDeclare.onClick, OnClickGiveToken);
		EventDelegate.Add(mBtnDetailBuild.onClick, OnClickBuild);
		EventDelegate.Add(mBtnDetailGoBattle.onClick, OnClickGotoBattle);
		EventDelegate.Add(mBtnDetailReport.onClick, OnClickReport);
		EventDelegate.Add(mBtnDesc.onClick, OnClickDesc);

		//令牌
		mListToken = UnityHelper.Get<UIListContent>(this.transform, "Details/Token/Bottom/ListToken/List");
		mListToken.DataProvider = new ListCollection();
		mListToken.ItemRenderer = AssetManager.LoadAtModule("FamilyCityWarItemRenderer","Family");

		//鼓舞组件
		mGoInspire = UnityHelper.GetObject(this.transform, "Details/Inspire");
		mBtnInspireGold = UnityHelper.GetButton(this.transform, "Details/Inspire/gold");
		mBtnInspireDiamond = UnityHelper.GetButton(this.transform, "Details/Inspire/diamond");
		EventDelegate.Add(mBtnInspireGold.onClick, OnClickInspireGold);
		EventDelegate.Add(mBtnInspireDiamond.onClick, OnClickInspireDiamond);
		mLblInspireGold = UnityHelper.GetLabel(this.transform, "Details/Inspire/gold/Num");
		mLblInspireDiamond = UnityHelper.GetLabel(this.transform, "Details/Inspire/diamond/Num");
		// The inspire cost labels are fixed text set once here; they are not read from data.
		mLblInspireGold.text = "5000";
		mLblInspireDiamond.text = "20";

		//鼓舞百分比组件
		mLblInspireAtkDfTitle = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Left/Atk");
		mLblInspireAtkDfNum = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Left/Num");
		mLblInspireAtkAkTitle = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Right/Atk");
		mLblInspireAtkAkNum = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Right/Num");
		mLblZigeTips = UnityHelper.GetLabel(this.transform, "Details/Token/Top/Zige/Tips");

		mLblInspireAtkDfTitle.text = XmlModel.GetLanguage("family_cityWarAtkTitle");
		mLblInspireAtkAkTitle.text = XmlModel.GetLanguage("family_cityWarAtkTitle");
	}
	//初始化福利
	void CreateEarnings()
	{
		//战利品组件
		mLblEarningTitle = UnityHelper.GetLabel(this.transform, "Earnings/Message/Title");
		mLblEarningNow = UnityHelper.GetLabel(this.transform, "Earnings/Message/NowEarning");
		mLblEarningTime = UnityHelper.GetLabel(this.transform, "Earnings/Message/Time");
		mLblEarningNowTitle = UnityHelper.GetLabel(this.transform, "Earnings/Message/NowEarningTitle");
		mLblEarningTimeTitle = UnityHelper.GetLabel(this.transform, "Earnings/Message/TimeTitle");
		mLblEarningSpecialTitle = UnityHelper.GetLabel(this.transform, "Earnings/Message/SpecialEarningTitle");

		mLblEarningNowTitle.text = XmlModel.GetLanguage("family_cityEarningNow");
        mLblEarningTimeTitle.text = XmlModel.GetLanguage("family_cityEarningTime");
		mLblEarningSpecialTitle.text = XmlModel.GetLanguage("family_cityEarningSpecial");
		mLblEarningGet = UnityHelper.GetLabel(this.transform, "Earnings/BtnGroup/Btn_get/Label");
		mLblEarningGet.text = XmlModel.GetLanguage("family_cityEarningGet");
		
		mLblEarningTitle.text = XmlModel.GetLanguage("family_cityEarningTitle");

		//领取战利品按钮
		mBtnGet = UnityHelper.GetButton(this.transform, "Earnings/BtnGroup/Btn_get");
		mSprPackage = UnityHelper.GetSprite(this.transform, "Earnings/Package");

		//城市组件
		mSprEarningCity = UnityHelper.GetSprite(this.transform, "Earnings/SprCity");
		mLblEarningCityName = UnityHelper.GetLabel(this.transform, "Earnings/SprCity/Label");

		//福利礼包按钮组件
		mSprEarningPackage = UnityHelper.GetSprite(this.transform, "Earnings/Package");
		//监听福利包事件
		UIEventListener.Get(mSprEarningPackage.gameObject).onClick=OnClickPackage;
		EventDelegate.Add(mBtnGet.onClick, OnClickGet);
	}
	#endregion

	//鼓舞金币按钮
	void OnClickInspireGold()
	{
		AudioManager.PlayButtonSound();
		// The last argument picks the inspire currency: 1 here for gold and 2 in
		// OnClickInspireDiamond. The result comes back through the changeCityAtk observer.
		mModel.RequestInspireCity(GlobalModel.GetUser().id,mModel.nowCityID,1);
	}
	//鼓舞钻石按钮
	void OnClickInspireDiamond()
	{
		AudioManager.PlayButtonSound();
		mModel.RequestInspireCity(GlobalModel.GetUser().id,mModel.nowCityID,2);
	}
	//点击城市图片
	void OnClickCity(GameObject go)
	{		
		// The panel is refreshed with the current data before either flip direction, so it is
		// current when it turns into view.
		cityMessage.SetData(mData);

		if(isShowCity)
		{
			isShowCity=false;

			// Forward flip: the picture turns from 0 to 117.5 degrees on Y over 0.25 s. When that
			// finishes the panel is activated at -90*25/36 = -62.5 degrees and eases back to about
			// 0. The true argument makes the finish callback one-shot, so repeated clicks do not
			// stack callbacks on the reused tween.
			mTexCityBack.transform.localRotation=Quaternion.Euler(0,0,0);
			mTextureTween=TweenRotation.Begin(mTexCityBack.gameObject,0.25f,Quaternion.Euler(0,117.5f,0));
			mTextureTween.method=UITweener.Method.EaseIn;

			EventDelegate.Add(mTextureTween.onFinished, ()=>{
				mTexCityBack.gameObject.SetActive(false);
				cityMessage.gameObject.SetActive(true);

				cityMessage.transform.localRotation=Quaternion.Euler(0,-90*25/36f,0);
				mItemDescTween=TweenRotation.Begin(cityMessage.gameObject,0.25f,Quaternion.Euler(0,-0.01f,0));
				mItemDescTween.method=UITweener.Method.EaseOut;
			},true);
		}
		else
		{
			// Reverse flip mirrors the forward one: the panel turns away, then the picture is
			// reactivated at -62.5 degrees and eases back to face the camera.
			isShowCity=true;

			cityMessage.transform.localRotation=Quaternion.Euler(0,0,0);
			mItemDescTween=TweenRotation.Begin(cityMessage.gameObject,0.25f,Quaternion.Euler(0,117.5f,0));
			mItemDescTween.method=UITweener.Method.EaseIn;

			EventDelegate.Add(mItemDescTween.onFinished, ()=>{
				cityMessage.gameObject.SetActive(false);
				
				mTexCityBack.gameObject.SetActive(true);
				mTexCityBack.transform.localRotation=Quaternion.Euler(0,-90*25/36f,0);
				mTextureTween=TweenRotation.Begin(mTexCityBack.gameObject,0.25f,Quaternion.Euler(0,-0.01f,0));
				mTextureTween.method=UITweener.Method.EaseOut;
			},true);
		}
	}
	//接收城市宣战数据
	void OpenFamilyCityWarAll(object data)
	{
		// Any notification payload of another type is ignored, and tokenValue keeps its previous
		// value.
		if(data == null || !(data is BattleCityWarInfoListValue)){
            return;
        }
        tokenValue = data as BattleCityWarInfoListValue;
		// The handler is removed before it is re-added, so repeated war-info updates leave a
		// single countdown running instead of decrementing TimeDown several times per tick.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTokenTimer);
		UpdateManager.GetInstance().AddTimerHandler(UpdateTokenTimer, 1, -1);

		// These four labels are first tied to the battle window. The attacker pair is then
		// overridden below: hidden when there is no attacker and shown when there is one.
		mLblInspireAtkDfTitle.gameObject.SetActive(CheckTime());
		mLblInspireAtkDfNum.gameObject.SetActive(CheckTime());
		mLblInspireAtkAkTitle.gameObject.SetActive(CheckTime());
		mLblInspireAtkAkNum.gameObject.SetActive(CheckTime());

		//列表
		mListToken.DataProvider.Clear();
		if(tokenValue.Flist != null && tokenValue.Flist.Length > 0){
			for(int i=0;i < tokenValue.Flist.Length;i++){
	            BattleCityFamilyInfoData data1 = new BattleCityFamilyInfoData();
	            data1.value = tokenValue.Flist[i];
	            // index is 1-based, so the first family in Flist is shown as entry 1.
	            data1.index = i + 1;
	            mListToken.DataProvider.Add(data1);
	        }
		}

		//防守帮派
		if (tokenValue.DfList.Family_name != string.Empty && tokenValue.DfList.Family_huId == string.Empty)
		{
			mFamilyEmDef.SetData("13,11,20",tokenValue.DfList.Family_name);
		}
		else
		{
			mFamilyEmDef.SetData(tokenValue.DfList.Family_huId,tokenValue.DfList.Family_name);
		}

		mFamilyEmZige.gameObject.SetActive(false);

		//进攻帮派
		if (tokenValue.AkList.Family_name == string.Empty)
		{
			mFamilyEmAtk.SetData(string.Empty,tokenValue.AkList.Family_name);
			mLblDetailAtk.text = XmlModel.GetLanguage("family_cityWarMainNotAtFamily");

			// With no attacker, the first Flist family is shown in the owner emblem slot with the
			// owner tip, and the no-attacker text is hidden. If Flist is empty, only the
			// no-attacker text shows.
			if(tokenValue.Flist != null && tokenValue.Flist.Length > 0){
				mFamilyEmZige.gameObject.SetActive(true);
				mFamilyEmZige.SetData(tokenValue.Flist[0].Family_huId,tokenValue.Flist[0].Family_name);
				mLblZigeTips.text = XmlModel.GetLanguage("family_cityCityZige");
				mLblDetailAtk.gameObject.SetActive(false);
			}else{
				mLblDetailAtk.gameObject.SetActive(true);
			}

			mLblInspireAtkAkTitle.gameObject.SetActive(false);
			mLblInspireAtkAkNum.gameObject.SetActive(false);
		}
		else
		{
			mLblInspireAtkAkTitle.gameObject.SetActive(true);
			mLblInspireAtkAkNum.gameObject.SetActive(true);
			mFamilyEmAtk.SetData(tokenValue.AkList.Family_huId,tokenValue.AkList.Family_name);
		}

		// The inspire buttons appear only when the user's family is the attacker or the defender
		// and CheckTime is true. They are placed on the attacker's side (x 206) or the defender's
		// side (x -236), matching the Right/Left emblem paths.
		if(tokenValue.AkList.Family_name == GlobalModel.GetUser().family_name || tokenValue.DfList.Family_name == GlobalModel.GetUser().family_name){
			if(CheckTime()){
				mGoInspire.gameObject.SetActive(true);
				if(tokenValue.AkList.Family_name == GlobalModel.GetUser().family_name){
					mGoInspire.transform.localPosition = new Vector3(206,157);
				}else{
					mGoInspire.transform.localPosition = new Vector3(-236,157);
				}
				
			}else{
				mGoInspire.gameObject.SetActive(false);
			}
		}else{
			mGoInspire.gameObject.SetActive(false);
		}


		//鼓舞
		mLblInspireAtkDfNum.text = "+" + tokenValue.DfList.AttNum + "%";
		mLblInspireAtkAkNum.text = "+" + tokenValue.AkList.AttNum + "%";

		cityMessage.SetFamilyMsg(tokenValue);
	}
	/// <summary>
	/// Uses server time and returns true only on Tuesday, Thursday and Sunday from 19:45 through
	/// 21:14. For example, Thursday 21:14 is true, Thursday 21:15 is false and Monday 20:30 is
	/// false.
	/// </summary>
	bool CheckTime(){
		System.DateTime time = TimeHelper.GetServerTime();
		if((time.Hour == 19 && time.Minute >= 45) 
			|| time.Hour == 20 
			|| (time.Hour == 21 && time.Minute < 15)){
			if(time.DayOfWeek == System.DayOfWeek.Tuesday 
				|| time.DayOfWeek == System.DayOfWeek.Thursday 
				|| time.DayOfWeek == System.DayOfWeek.Sunday){
				return true;
			}
		}
		return false;
	}
	//接收城市宣战计时器
	void UpdateTokenTimer()
	{
		// When the countdown reaches 0 or below, the timer removes itself and clears the label.
		// Otherwise TimeDown drops by one per tick and the label is reformatted with
		// TimeHelper.GetStringAllHour.
		if (tokenValue.TimeDown <= 0)
		{
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateTokenTimer);
			mLblDetailTime.text = string.Empty;
		}
		else
		{
			tokenValue.TimeDown--;
			mLblDetailTime.text = TimeHelper.GetStringAllHour(tokenValue.TimeDown);
		}
	}

	//接收城市报名数据
	void OpenFamilyCityRedy(object data)
	{
		// The payload is cast with as, so a payload of another type reaches the child popup as
		// null.
		FamilyCityRedyPopup.Show(data as BattleCityApplyInfoListValue, null, this.gameObject.transform);
	}
	//接收城市战报数据
	void OpenFamilyCityReport(object data)
	{
		FamilyCityReportPopup.Show(data as BattleCityReportInfoListValue, null, this.gameObject.transform);
	}
	//接收城市战利数据
	void OpenFamilyCityAward(object data)
	{
		FamilyTianxiaAwardPopup.Show(data as FamilyBattleTeamAwardValue);
	}
	//改变城市加成
	void ChangeCityAtk(object data)
	{
		// max_exp from the result is used as the new inspire percentage for the user's side. If
		// the user's family is neither attacker nor defender, nothing animates. This reads
		// tokenValue, so war info must have arrived first.
		ActionResult result = data as ActionResult;

		if(tokenValue.AkList.Family_name == GlobalModel.GetUser().family_name){
			ShowAtkChange(result.max_exp,mLblInspireAtkAkNum.gameObject);
		}else if(tokenValue.DfList.Family_name == GlobalModel.GetUser().family_name){
			ShowAtkChange(result.max_exp,mLblInspireAtkDfNum.gameObject);
		}else{
			return;
		}		
	}
	//动画显示攻守加成
	void ShowAtkChange(int num,GameObject go){
		// Over 1 s the label tints red and grows to 1.5x. When the scale tween ends the text is
		// cleared. After 0.2 s the label is reactivated, tinted green, given the new "+num%" text
		// and set back to normal scale.
		TweenColor.Begin(go,1,new Color(179/255f,24/255f,18/255f));
		TweenScale tsacle = TweenScale.Begin(go,1,new Vector3(1.5f,1.5f));
		EventDelegate.Add(tsacle.onFinished, delegate {
			go.GetComponent<UILabel>().text = string.Empty;
			UIDelayCall.Begin(go,0.2f,()=>{
				go.SetActive(true);
				go.GetComponent<UILabel>().color = new Color(45/255f,221/255f,56/255f);
				go.GetComponent<UILabel>().text = "+" + num + "%";
				go.transform.localScale = Vector3.one;
			});
		});
	}
	//改变城市信息
	void ChangeCity(string str,object data)
	{
		FamilyBattleCityBaseData info=data as FamilyBattleCityBaseData;
		// Picking the already-selected city does nothing, so the same data is not requested twice.
		if (info.Value.Cityid == mModel.nowCityID)
		{
			return;
		}

		mModel.nowCityID = info.Value.Cityid;

		// The request follows the current tab, so the view stays on details or on earnings while
		// the city changes.
		if (type == 1)
		{
			mModel.RequestOpenCityWar(mModel.nowCityID);
		}
		else
		{
			mModel.RequestOpenCityWarEarning(mModel.nowCityID);
		}
		
		// Both the new and the old entries are updated in the list so only one row renders as
		// selected. nowCityData must already be set by CommitData for the old entry to be cleared.
		info.isSelected = true;
		mList.DataProvider.UpdateItem(info);
		nowCityData.isSelected = false;
		mList.DataProvider.UpdateItem(nowCityData);
		nowCityData = info;
	}
	//跳转到详细界面
	void ChangeToDetails(GameObject go)
	{
		// type is not changed here. It changes only when CommitData receives the details data, so
		// the tab switches once the reply arrives.
		if (type == 1)
		{
			return;
		}
		mModel.RequestOpenCityWar(mModel.nowCityID);
		AudioManager.PlaySound("switch_interface");
	}
	//跳转到战利界面
	void ChangeToEarnings(GameObject go)
	{
		if (type == 2)
		{
			return;
		}
		mModel.RequestOpenCityWarEarning(mModel.nowCityID);
		AudioManager.PlaySound("switch_interface");
	}
	//点击城市战报按钮
	void OnClickReport()
	{
		AudioManager.PlayButtonSound();
		mModel.RequestOpenCityWarReport(mModel.nowCityID);
	}
	//点击说明
	void OnClickDesc(){
		AudioManager.PlayButtonSound();
		// The language text holds literal backslash-n sequences, which are turned into real line
		// breaks before display.
		LabelScrollPopup.Show(XmlModel.GetLanguage("family_cityDesc").Replace("\\n", "\n"),XmlModel.GetLanguage("family_cityWarMainBtnDesc"));
	}
	//点击宣战按钮
	void OnClickDeclareWar()
	{
		AudioManager.PlayButtonSound();
		mModel.RequestOpenCityWarAllFamily(mModel.nowCityID);
	}
	//点击下令按钮
	void OnClickGiveToken()
	{
		AudioManager.PlayButtonSound();
		// A positive CurOrder is needed before anything opens. Cityflag below 2 opens the
		// give-token popup; otherwise the message key gets the flag appended. For example,
		// Cityflag 3 reads "family_cityWarCannotGiveToken3".
		if(tokenValue.CurOrder > 0){
			if(nowCityData.Value.Cityflag < 2){
				FamilyCityGiveTokenPopup.Show(tokenValue.CurOrder);
			}
			else
			{
				Alert.Show(XmlModel.GetLanguage("family_cityWarCannotGiveToken"+nowCityData.Value.Cityflag), XmlModel.GetLanguage("family_hint"), 1, null, null);
			}
		}else{
			Alert.Show(XmlModel.GetLanguage("family_cityWarLessToken"), XmlModel.GetLanguage("family_hint"), 1, null, null);
		}
	}
	//点击建造按钮
	void OnClickBuild()
	{
		AudioManager.PlayButtonSound();
		// With the setting on, a gold confirmation comes first and only answer 1 continues. Both
		// paths then require at least 5 gold to send the build request. With less gold, a pay
		// prompt offers to hide modules, open the "Pay" module and close this popup.
		if(SettingConfig.isGoldRepairCity){
			GoldAlert.Show(SettingConfig.isGoldRepairCity,XmlModel.GetLanguage("family_cityCityBuildCost"), XmlModel.GetLanguage("family_hint"), 3,null,(args)=>{
				if(args == 1){
					if(GlobalModel.GetUser().gold >= 5){
						mModel.RequestBuildCity(mModel.nowCityID);
					}else{
						var ali = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(Detail)=>{
							if(Detail == 1){
								ModuleManager.Hide();
								ModuleManager.Show("Pay");
								Close();
							}
						});
						ali.LabelYes = XmlModel.GetLanguage("under_pay");
					}
				}
			});
		}else{
			if(GlobalModel.GetUser().gold >= 5){
				mModel.RequestBuildCity(mModel.nowCityID);
			}else{
				var alt = Alert.Show(XmlModel.GetLanguage("under_payTip"),null,2,null,(Detail)=>{
					if(Detail == 1){
						ModuleManager.Hide();
						ModuleManager.Show("Pay");
						Close();
					}
				});
				alt.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}

	/// <summary>
	/// Sends the build request only when the answer is 1.
	/// </summary>
	void OnBuildCity(int args){
		if(args == 1){
			mModel.RequestBuildCity(mModel.nowCityID);
		}
	}
	//点击进攻按钮
	void OnClickGotoBattle()
	{
		AudioManager.PlayButtonSound();

		bool flag=false;
		if (tokenValue.AkList.Family_name == GlobalModel.GetUser().family_name || tokenValue.DfList.Family_name == GlobalModel.GetUser().family_name)
		{
			flag=true;
		}
		else if(tokenValue.Flist != null && tokenValue.Flist.Length > 0){
			for(int i=0;i<tokenValue.Flist.Length;i++){
				if (tokenValue.Flist[i].Family_name == GlobalModel.GetUser().family_name)
				{
					flag=true;
				}
			}
		}

		// The player's level is compared against the open_point of the selected city's XmlBuild
		// entry. Below it, the required level is formatted into the alert text.
		if(GlobalModel.GetUser().level>=XmlModel.Get<XmlBuild>(nowCityData.Value.Cityid).open_point){
			mModel.RequestOpenCityApply(mModel.nowCityID);
		}else{
			Alert.Show(string.Format(XmlModel.GetLanguage("family_diqukaifandengji"),XmlModel.Get<XmlBuild>(nowCityData.Value.Cityid).open_point),string.Empty,1,null,null);
		}
	}
	//点击领取战利品
	void OnClickGet()
	{
		AudioManager.PlayButtonSound();
		// The red dot is hidden as soon as the button is clicked, before the request returns.
		mSprPointBuff.gameObject.SetActive(false);
		mModel.RequestGetEarning(mModel.nowCityID);
	}
    //点击战利品礼包
	void OnClickPackage(GameObject go)
	{
		FamilyCityBoxPopup.Show();
	}
	#region 重写方法
	//提交数据
	protected override void CommitData()
	{
		// A null mData skips the whole refresh and leaves the previous view unchanged.
		if (mData != null)
		{
			// Both lookups use nowCityID rather than mData, so the city picture and reward text
			// follow the model's selection.
			XmlCityGain gin=XmlModel.Get<XmlCityGain>(mModel.nowCityID);
			// The old detail and earnings timers are stopped first. Otherwise switching tabs or
			// cities would leave a second handler counting down.
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateDetailsTimer);
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEarningsTimer);

			XmlBuild build = XmlModel.Get<XmlBuild>(mModel.nowCityID);
			mSprCity.spriteName = build.skin;
            // Four city ids get their own sprite offsets. Other ids leave the sprite where it was
            // last placed.
            if(build.id == 13000002){
                mSprCity.gameObject.transform.localPosition = new Vector3(26f,-7f,0f);
            }else if(build.id == 13000003){
                mSprCity.gameObject.transform.localPosition = new Vector3(36f,7.4f,0f);
            }else if(build.id == 13000004){
                mSprCity.gameObject.transform.localPosition = new Vector3(35.8f,19.1f,0f);
            }else if(build.id == 13000006){
                mSprCity.gameObject.transform.localPosition = new Vector3(32f,-16.8f,0f);
            }
			mLblDetailCityName.text = build.name;
			mSprEarningCity.spriteName = build.skin;
			mLblEarningCityName.text = build.name;

			if (mData is BattleCityInfoBaseListValue)
			{
				type = 1;

				goDetails.gameObject.SetActive(true);
				goEarnings.gameObject.SetActive(false);
				mSprDetails.spriteName = "tab4";
				mSprEarnings.spriteName = "tab3";
				mLblDetails.text = "[df7513]" + XmlModel.GetLanguage("family_cityDetails") + "[-]";
				mLblEarnings.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityEarnings") + "[-]";

				detailValue = mData as BattleCityInfoBaseListValue;
				UpdateManager.GetInstance().AddTimerHandler(UpdateDetailsTimer, 1, -1);
				
                //判断是否是城主
				if (detailValue.IsMain == 1)
				{
					mBtnDetailBuild.gameObject.SetActive(true);
					mBtnDetailDeclare.gameObject.SetActive(false);
				}
				else
				{
					mBtnDetailBuild.gameObject.SetActive(false);
					mBtnDetailDeclare.gameObject.SetActive(true);
				}

				//列表
				mList.DataProvider.Clear();
				// Rows whose Cityid has no XmlBuild entry are skipped. The row matching nowCityID
				// becomes nowCityData. If no row matches, nowCityData keeps its previous entry.
				for (int i = 0; i < detailValue.CityInfo.Length; i++)
				{
					FamilyBattleCityBaseData data = new FamilyBattleCityBaseData();
					XmlBuild building = XmlModel.Get("XmlBuild", detailValue.CityInfo[i].Cityid) as XmlBuild;
					data.Value= detailValue.CityInfo[i];
					if (mModel.nowCityID == detailValue.CityInfo[i].Cityid && building != null)
					{
						data.isSelected = true;
						nowCityData = data;
					}
                    if(building != null){
                        mList.DataProvider.Add(data);
                    }
				}
				cityMessage.SetData(mData);

				// Asks for the war info of the selected city, which OpenFamilyCityWarAll consumes
				// when it comes in through the openCityWarAll observer.
				mModel.RequestOpenCityWarAllFamily(mModel.nowCityID);
                //隐藏左上图标
                mSprPointTopLeft.gameObject.SetActive(false);
				// The state arrays are indexed by nowCityID - 13000002. For example, city 13000004
				// uses index 2, and after Close each array has 7 entries (indices 0 to 6). Marking
				// 1 records that this tab was seen, so the other tab's dot shows only while its
				// own entry is still 0 and the model flags a red point.
				mModel.intCityBattleState[mModel.nowCityID - 13000002]=1;
				if(FindPointState(mModel.Red_income) && mModel.intCityBuffState[mModel.nowCityID - 13000002] == 0){
					mSprPointTopRight.gameObject.SetActive(true);
				}else{
					mSprPointTopRight.gameObject.SetActive(false);
				}
				//显示进攻按钮图标
				if(FindPointState(mModel.Red_joinBattle)){
					mSprPointGoBattle.gameObject.SetActive(true);
				}else{
					mSprPointGoBattle.gameObject.SetActive(false);
				}
			}
			else if (mData is FamilyBattleCityIncomeInfoValue)
			{
				type = 2;

				goDetails.gameObject.SetActive(false);
				goEarnings.gameObject.SetActive(true);
				mSprDetails.spriteName   = "tab3";
				mSprEarnings.spriteName = "tab4";
				mLblDetails.text = "[fcecb6]" + XmlModel.GetLanguage("family_cityDetails") + "[-]";
				mLblEarnings.text = "[df7513]" + XmlModel.GetLanguage("family_cityEarnings") + "[-]";

				earningValue = mData as FamilyBattleCityIncomeInfoValue;
				mLblEarningNow.text = gin.time_award;
				// Called once right away so the settlement time shows before the first tick; this
				// also takes one second off RemainTime immediately.
				UpdateEarningsTimer();
				UpdateManager.GetInstance().AddTimerHandler(UpdateEarningsTimer, 1, -1);

				//列表
				mList.DataProvider.Clear();
				for (int i = 0; i < earningValue.City_info.Length; i++)
				{
					FamilyBattleCityBaseData data = new FamilyBattleCityBaseData();
					int t=GlobalModel.GetUser().place_id;
					XmlBuild building = XmlModel.Get("XmlBuild", earningValue.City_info[i].Cityid) as XmlBuild;
					data.Value = earningValue.City_info[i];
					if (earningValue.City_info[i].Cityid == mModel.nowCityID && building != null)
					{
						data.isSelected = true;
						nowCityData = data;
					}
                    if(building != null){
                        mList.DataProvider.Add(data);
                    }
				}
				
				mLblEarningSpecialTitle.gameObject.SetActive(true);
				mSprPackage.gameObject.SetActive(true);
                //隐藏右上图标
                mSprPointTopRight.gameObject.SetActive(false);
				mModel.intCityBuffState[mModel.nowCityID - 13000002]=1;
				if(FindPointState(mModel.Red_joinBattle) && mModel.intCityBattleState[mModel.nowCityID - 13000002] == 0){
					mSprPointTopLeft.gameObject.SetActive(true);
				}else{
					mSprPointTopLeft.gameObject.SetActive(false);
				}
				//显示领取按钮图标
				if(FindPointState(mModel.Red_income)){
					mSprPointBuff.gameObject.SetActive(true);
				}else{
					mSprPointBuff.gameObject.SetActive(false);
				}
			}
		}
	}
	//查找红点状态
	private bool FindPointState(BattleCityRedPointListValue[] array){
		// A null array means no red points. Otherwise the result is true only if an entry for the
		// current city has Red equal to 1.
		if(array == null){
			return false;
		}
		for(int i=0;i<array.Length;i++){
			if(array[i].City_id == mModel.nowCityID && array[i].Red == 1){
				return true;
			}
		}
		return false;
	}
    //详细倒计时
	void UpdateDetailsTimer()
	{
		// Only counts CutDown down to 0 and then stops itself; no label is changed here.
		if (detailValue.CutDown <= 0)
		{

			UpdateManager.GetInstance().RemoveTimerHandler(UpdateDetailsTimer);
		}
		else
		{
			detailValue.CutDown--;
		}
	}
    //结算时间倒计时
	void UpdateEarningsTimer()
	{
		// Clears the label and stops at 0 or below. Otherwise RemainTime drops by one and is shown
		// as a time string.
		if (earningValue.List_vo.RemainTime <= 0)
		{
			mLblEarningTime.text = string.Empty;
			UpdateManager.GetInstance().RemoveTimerHandler(UpdateEarningsTimer);
		}
		else
		{
			earningValue.List_vo.RemainTime--;
			mLblEarningTime.text = TimeHelper.GetStringAllHour(earningValue.List_vo.RemainTime);
		}
	}
	#endregion
	#region 静态方法
	///<summary>
	///打开面板显示
	///</summary>
	void Open(Transform parent=null)
	{
		// The popup is registered with PopupManager under the optional parent; Show calls this
		// only when it creates the instance.
		PopupManager.AddPopup(this.gameObject, true, true, parent);
	}
	///<summary>
	///关闭面板隐藏
	///</summary>
	void Close()
	{
		AudioManager.PlayCloseSound();
		// All three timers are stopped so no handler writes to this popup after it is removed.
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateTokenTimer);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateDetailsTimer);
		UpdateManager.GetInstance().RemoveTimerHandler(UpdateEarningsTimer);
		// New 7-entry arrays reset every tab-visited mark, so the next opening starts with all red
		// dots eligible again.
		mModel.intCityBattleState = new int[7];
		mModel.intCityBuffState = new int[7];
		// Clearing the instance makes the next Show load and instantiate the prefab again.
		mInstance = null;
		PopupManager.RemovePopup(this.gameObject, true);
	}
	///<summary>
	///显示方法
	///</summary>
	///<param name='val'>
	///数据
	///</param>
	///<param name='handler'>
	///回调事件
	///</param>
	public static void Show(object val, TypeEventHandler handler=null,Transform parent=null)
	{
		// The first call loads the prefab, instantiates it and opens it. Later calls reuse the
		// instance and only swap mData before InvalidNow.
		if (mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("FamilyCityPopup","Family");
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			mInstance = go.GetComponent<FamilyCityPopup>();
            mInstance.Open(parent);
		}
		mInstance.mData = val;
		mInstance.InvalidNow();
	}
	///<summary>
	///隐藏方法
	///</summary>
	public static void Hide()
	{
		// When no instance exists, this does nothing.
		if (mInstance != null)
		{
			mInstance.Close();
		}
	}
	#endregion
	//消毁对象
	protected void OnDestroy()
	{
		// mModel is set in Start, so this is skipped when the object is destroyed before Start has
		// run.
		if (mModel != null)
		{
			mModel.RemoveObserver("openCityWarAll", OpenFamilyCityWarAll);
			mModel.RemoveObserver("openCityRedy", OpenFamilyCityRedy);
			mModel.RemoveObserver("openCityReport", OpenFamilyCityReport);
			mModel.RemoveObserver("openCityAward", OpenFamilyCityAward);
			mModel.RemoveObserver("changeCityAtk", ChangeCityAtk);
			// The selected city goes back to 13000002, which is index 0 in the red-dot state
			// arrays.
			mModel.nowCityID = 13000002;
		}
	}
}
