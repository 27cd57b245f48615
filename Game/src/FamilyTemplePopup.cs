/*
 * Runs a singleton popup with four tabbed pages about a family temple: a donation and box page, a
 * rob and war page, a ranking page and a log page. Show creates the instance once, stores the
 * TempleValue in mData and calls InvalidNow, after which CommitData rebuilds the labels and lists
 * from mData. Start registers six FamilyModel notifications that route server responses to
 * handlers such as OpenTempleWar, RefreshBox and OpenTempleRank. User actions only send requests
 * through FamilyModel or BattleModel, and the views change when those notifications arrive.
 * OnDestroy removes every observer that Start or OnGoToPlace added.
 */
using System;
using UnityEngine;

public class FamilyTemplePopup : UIAutoCommitBehaviour
{
	/// <summary>
	/// The single live popup. Show reuses it while it is non-null, and Close sets it back to null
	/// so the next Show loads and instantiates a new prefab.
	/// </summary>
	public static FamilyTemplePopup mInstance;
	public TempleValue mData;
	/// <summary>
	/// Receives Temple.BoxTime from Show; nothing in this class reads it.
	/// </summary>
	public int time = 0;
	private FamilyModel mModel;
	/// <summary>
	/// Claim state copied from the last refreshTempleBox response. OnClickBox passes it to
	/// FamilyTempleBoxPopup.
	/// </summary>
	private int boxState;

	private UIButton mBtnClose;
	private UILabel mLblTitle;

	/// <summary>
	/// Index of the visible tab. It starts at 1 because Start activates Page1. Each tab handler
	/// returns early when its page is already shown.
	/// </summary>
	private int page = 1;
	private UISprite mSprTog1;
	private UISprite mSprTog2;
	private UISprite mSprTog3;
	private UISprite mSprTog4;
	private UILabel mLblTog1;
	private UILabel mLblTog2;

	private GameObject mGoPage1;
	private GameObject mGoPage2;
	private GameObject mGoPage3;
	private GameObject mGoPage4;


	private bool isPoint = false;
	private bool isEverShowPoint = false;
	private UISprite mTexBox;
	private UILabel mLblLevel;
	private UILabel mLblProNum;
	private UILabel mLblNumTitle;
	private UILabel mLblNum;
	private UILabel mLblNumTitle2;
	private UILabel mLblNum2;
	private UILabel mLblDiamondLabel;
	private UILabel mLblDiamondCost;
	private UILabel mLblGoldLabel;
	private UILabel mLblGoldCost;
	private UILabel mLblSelfNum;
	private UIButton mBtnDiamond;
	private UIButton mBtnGold;
	private UIButton mBtnHelp;
	private UIProgressBar mPro;
	private GameObject mGoNumLeft;
	private GameObject mGoNumRight;

	private UILabel mLblFamilyNum;
	private UILabel mLblFamilyNumTitle;

	private UILabel mLblPage2Tips;
	private UILabel mLblPage4Tips;

	//other page
	private GameObject mGoPage2Top1;
	private GameObject mGoPage2Top2;
	private GameObject mGoPage2Bottom1;
	private GameObject mGoPage2Bottom2;
	private UILabel mLblPage2Title1;
	private UILabel mLblPage2Title2;
	private UILabel mLblPage2Refresh;
	private UIButton mBtnPage2Refresh;
	private UIListContent mListIcon;
	private UIListContent mListIcon2;
	private UIListContent mListIcon3;
	private UIListContent mListReport;
	private UIListContent mListCity;

	private UIListContent mListRank;
	private UIListContent mListMessage;
	private UIPopupList mPopupList;
	private UILabel mLblPage3Title;
	private UILabel mLblPage3Flag;
	private UILabel mLblPage3Name;
	private UISprite mSprPage3Head;
	private UIFamilyEM mFamilyEM;


	/// <summary>
	/// OnChangeRankType writes this value before sending its request. OpenTempleRank reads it to
	/// pick the page 3 title, so it must already match the request when the response comes back.
	/// </summary>
	private int rankType = 1;//1：个人 2：军团 3：财富

	private FamilyRankingValue mFamilyRankingValue;
	private ResultTempleRankingValue mResultTempleRankingValue;

	private UILabel mLblPage3Tip;

	private UIButton mBtnRanking;
	private UIButton mBtnLog;

	private UILabel mRobTips;
	private UIButton mRobRefresh;

	private UISprite mRedDot;

	private BattleModel mBattleModel;


	/// <summary>
	/// The order of steps matters here. mRedDot is fetched before CreatePage1, which sets its
	/// visibility. The toggle sprites and labels are fetched before SetAllToggleLabel and
	/// SetAllToggleSprite use them. Observers are registered before RequestOpenTempleBox, so the
	/// box response reaches RefreshBox.
	/// </summary>
	protected override void Start ()
	{
		mModel = ModelManager.GetModel<FamilyModel>();
		mBattleModel = ModelManager.GetModel<BattleModel>();
		mModel.AddObserver("openTempleWar", OpenTempleWar);
		mModel.AddObserver("refreshTempleBox",RefreshBox);
		mModel.AddObserver("showTempleBoxAward",ShowAward);
		mModel.AddObserver("openTemple",OnOpenTemple);
		mModel.AddObserver("openTempleRank",OpenTempleRank);
		mModel.AddObserver("showTempleFamilyRank",OpenTempleFamilyRank);

		mBtnClose = UnityHelper.GetButton (transform,"Btn_close");
		EventDelegate.Add(mBtnClose.onClick, Close);

		mLblTitle = UnityHelper.GetLabel(transform,"Title");
		mLblTitle.text = XmlModel.GetLanguage("family_templeTitle");

		mSprTog1 = UnityHelper.GetSprite(transform,"Toggle/Tog1");
		mSprTog2 = UnityHelper.GetSprite(transform,"Toggle/Tog2");
		mSprTog3 = UnityHelper.GetSprite(transform,"Toggle/Tog3");
		mSprTog4 = UnityHelper.GetSprite(transform,"Toggle/Tog4");
		mLblTog1 = UnityHelper.GetLabel(transform,"Toggle/Tog1/Label");
		mLblTog2 = UnityHelper.GetLabel(transform,"Toggle/Tog2/Label");

		mGoPage1 = UnityHelper.GetObject(transform,"Page1");
		mGoPage2 = UnityHelper.GetObject(transform,"Page2");
		mGoPage3 = UnityHelper.GetObject(transform,"Page3");
		mGoPage4 = UnityHelper.GetObject(transform,"Page4");

		mRobTips = UnityHelper.GetLabel(transform,"Page2/Bottom2/Tips");
		mRobTips.text = XmlModel.GetLanguage("family_meiyouqianduoliebiao");
		mRobRefresh = UnityHelper.GetButton(transform,"Page2/Bottom2/Refresh");
		EventDelegate.Add(mRobRefresh.onClick,OnClickRobRefresh);

		mRedDot = UnityHelper.GetSprite(transform,"Toggle/Tog2/RedDot");

		// Resets all pages, labels and sprites to the inactive state, then marks tab 1 as
		// selected. This matches the initial value of page.
		SetAllPage();
		SetAllToggleLabel();
		SetAllToggleSprite();

		mGoPage1.SetActive(true);
		// The [df7513]…[-] wrapper is NGUI colour markup that shows a tab label as selected.
		// SetAllToggleLabel uses [fcecb6] for the unselected state.
		mLblTog1.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
		mSprTog1.spriteName = "tab4";

		UIEventListener.Get(mSprTog1.gameObject).onClick = OnClickTog1;
		UIEventListener.Get(mSprTog2.gameObject).onClick = OnClickTog2;
		UIEventListener.Get(mSprTog3.gameObject).onClick = OnClickTog3;
		UIEventListener.Get(mSprTog4.gameObject).onClick = OnClickTog4;

		CreatePage1();
		CreateOtherPage();

		// Sent last so the first box state arrives after every handler and page 1 widget exists.
		mModel.RequestOpenTempleBox();

		base.Start ();
	}

	/// <summary>
	/// Looks up the page 1 widgets, fills their static localized texts and wires the box, donation,
	/// help, ranking and log buttons. It relies on mRedDot, which Start has already fetched.
	/// </summary>
	private void CreatePage1()
	{
		mTexBox = UnityHelper.GetSprite(transform,"Page1/Box");
		UIEventListener.Get(mTexBox.gameObject).onClick = OnClickBox;
		mLblLevel = UnityHelper.GetLabel(transform,"Page1/Level");
		mLblProNum = UnityHelper.GetLabel(transform,"Page1/ProgressNum");
		mLblNumTitle = UnityHelper.GetLabel(transform,"Page1/NumLeft/NumTitle");
		mLblNum = UnityHelper.GetLabel(transform,"Page1/NumLeft/Num");
		mLblNumTitle2 = UnityHelper.GetLabel(transform,"Page1/NumRight/NumTitle2");
		mLblNum2 = UnityHelper.GetLabel(transform,"Page1/NumRight/Num2");
		mLblDiamondLabel = UnityHelper.GetLabel(transform,"Page1/Bottom/Btn_diamond/Label");
		mLblDiamondCost = UnityHelper.GetLabel(transform,"Page1/Bottom/Btn_diamond/Cost");
		mLblGoldLabel = UnityHelper.GetLabel(transform,"Page1/Bottom/Btn_gold/Label");
		mLblGoldCost = UnityHelper.GetLabel(transform,"Page1/Bottom/Btn_gold/Cost");
		mLblSelfNum = UnityHelper.GetLabel(transform,"Page1/SelfNum");
		mLblNumTitle.text = XmlModel.GetLanguage("family_templeCanGetBoxNum");
		mLblNumTitle2.text = XmlModel.GetLanguage("family_templeCanGetBoxNum");
		mLblDiamondLabel.text = XmlModel.GetLanguage("family_templeSpecialGive");
		mLblDiamondCost.text = XmlModel.GetLanguage("family_templeCostDiamond");
		mLblGoldLabel.text=  XmlModel.GetLanguage("family_templeNormalGive");
		mLblGoldCost.text = XmlModel.GetLanguage("family_templeCostGold");
		mBtnDiamond = UnityHelper.GetButton(transform,"Page1/Bottom/Btn_diamond");
		mBtnGold = UnityHelper.GetButton(transform,"Page1/Bottom/Btn_gold");
		mBtnHelp = UnityHelper.GetButton(transform,"Page1/Btn_help");
		EventDelegate.Add(mBtnDiamond.onClick,OnClickSpecial);
		EventDelegate.Add(mBtnGold.onClick,OnClickNormal);
		EventDelegate.Add(mBtnHelp.onClick,OnClickHelp);
		mPro  = UnityHelper.Get<UIProgressBar>(transform,"Page1/Progress");
		mGoNumLeft = UnityHelper.GetObject(transform,"Page1/NumLeft");
		mGoNumRight = UnityHelper.GetObject(transform,"Page1/NumRight");

		mBtnRanking = UnityHelper.GetButton(transform,"Page1/Bottom/Btn_ranking");
		mBtnLog =  UnityHelper.GetButton(transform,"Page1/Bottom/Btn_log");
		UnityHelper.GetLabel(mBtnRanking,"Label").text = XmlModel.GetLanguage("family_templeTog3");
		UnityHelper.GetLabel(mBtnLog,"Label").text = XmlModel.GetLanguage("family_templeTog4");

		EventDelegate.Add(mBtnRanking.onClick,OnClickRanking);
		EventDelegate.Add(mBtnLog.onClick,OnClickLog);

		DateTime st =  TimeHelper.GetServerTime();
		// Shows the tab 2 red dot based on the current server hour. OnClickTog2 hides it again.
		mRedDot.gameObject.SetActive((st.Hour>=0) && (st.Hour<24));

	}

	/// <summary>
	/// Wires pages 2 to 4. Each UIListContent gets an item renderer prefab from the Family module
	/// and an empty ListCollection, which later handlers clear and refill. Only the family icon
	/// list and the city list get click handlers. The rank-type popup list is filled with three
	/// localized entries.
	/// </summary>
	private void CreateOtherPage()
	{
		mLblFamilyNum = UnityHelper.GetLabel(transform,"Page2/Top2/Top/Box/FamilyNum");
		mLblFamilyNumTitle = UnityHelper.GetLabel(transform,"Page2/Top2/Top/Box/FamilyNumTitle");
		mLblFamilyNumTitle.text = XmlModel.GetLanguage("family_templeFamilyBoxNum");
		mLblPage2Tips = UnityHelper.GetLabel(transform,"Page2/Bottom/Label");
		mLblPage4Tips = UnityHelper.GetLabel(transform,"Page4/Label");
		mLblPage2Tips.text = XmlModel.GetLanguage("family_templePage2Tips");
		mLblPage4Tips.text = XmlModel.GetLanguage("family_templePage4Tips");

		mLblPage2Tips.gameObject.SetActive(false);
		mLblPage4Tips.gameObject.SetActive(false);

		mGoPage2Top1 = UnityHelper.GetObject(transform,"Page2/Top");
		mGoPage2Top2 = UnityHelper.GetObject(transform,"Page2/Top2");
		mGoPage2Bottom1 = UnityHelper.GetObject(transform,"Page2/Bottom");
		mGoPage2Bottom2 = UnityHelper.GetObject(transform,"Page2/Bottom2");
		mLblPage2Title1 = UnityHelper.GetLabel(transform,"Page2/Top2/Top/Title");
		mLblPage2Title2 = UnityHelper.GetLabel(transform,"Page2/Top2/Bottom/Title");
		mLblPage2Refresh = UnityHelper.GetLabel(transform,"Page2/Top2/Bottom/Btn_refresh/Label");

		mLblPage2Title1.text = XmlModel.GetLanguage("family_templePage2Title1");
		mLblPage2Title2.text = XmlModel.GetLanguage("family_templePage2Title2");
		mLblPage2Refresh.text = XmlModel.GetLanguage("family_templePage2Refresh");

		mBtnPage2Refresh = UnityHelper.GetButton(transform,"Page2/Top2/Bottom/Btn_refresh");
		// The page 2 refresh button asks for the war data again. The reply comes back through the
		// openTempleWar notification into OpenTempleWar.
		EventDelegate.Add(mBtnPage2Refresh.onClick,()=>{mModel.RequestOpenTempleWar();});

		mListIcon = UnityHelper.Get<UIListContent>(transform,"Page2/Top/ListFamily/List");
		mListIcon.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIconItemRenderer", "Family");
		mListIcon.DataProvider = new ListCollection();
		mListIcon.eventHandler = OnClickIcon;

		mListIcon2 = UnityHelper.Get<UIListContent>(transform,"Page2/Top2/Top/ListFamily/List");
		mListIcon2.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIcon2ItemRenderer", "Family");
		mListIcon2.DataProvider = new ListCollection();
		mListIcon3 = UnityHelper.Get<UIListContent>(transform,"Page2/Top2/Bottom/ListFamily/List");
		mListIcon3.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleIcon2ItemRenderer", "Family");
		mListIcon3.DataProvider = new ListCollection();

		mListReport = UnityHelper.Get<UIListContent>(transform,"Page2/Bottom/ListReport/List");
		mListReport.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleMessageItemRenderer", "Family");
		mListReport.DataProvider = new ListCollection();

		mListCity = UnityHelper.Get<UIListContent>(transform,"Page2/Bottom2/ListCity/List");
		mListCity.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleCityItemRenderer", "Family");
		mListCity.DataProvider = new ListCollection();
		mListCity.eventHandler = OnGoToPlace;

		//page3
		mListRank = UnityHelper.Get<UIListContent>(transform,"Page3/ListRank/List");
		mListRank.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleRankItemRenderer", "Family");
		mListRank.DataProvider = new ListCollection();

		//page4
		mListMessage = UnityHelper.Get<UIListContent>(transform,"Page4/ListMessage/List");
		mListMessage.ItemRenderer = AssetManager.LoadAtModule("FamilyTempleMessageItemRenderer", "Family");
		mListMessage.DataProvider = new ListCollection();

		// The three items are added in the order that OnChangeRankType tests them. That method
		// compares the selected text against the same language keys.
		mPopupList = UnityHelper.GetObject(transform,"Page3/Top/popupList").GetComponent<UIPopupList>();
		mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType1"));
		mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType2"));
		mPopupList.AddItem(XmlModel.GetLanguage("family_templeRankType3"));
		EventDelegate.Add(mPopupList.onChange,OnChangeRankType);

		mLblPage3Title = UnityHelper.GetLabel(transform,"Page3/Top/Title");
		mLblPage3Flag = UnityHelper.GetLabel(transform,"Page3/Top/Rank");
		mLblPage3Name = UnityHelper.GetLabel(transform,"Page3/Top/Head/Name");
		mSprPage3Head = UnityHelper.GetSprite(transform,"Page3/Top/Head");
		mFamilyEM = UnityHelper.GetObject(transform,"Page3/Top/FamilyEM").GetComponent<UIFamilyEM>();

		mLblPage3Flag.text = XmlModel.GetLanguage("family_templeRankBnagzhu");

		UIEventListener.Get(mSprPage3Head.gameObject).onClick = OnClickHead;
		UIEventListener.Get(mFamilyEM.gameObject).onClick = OnClickFamily;

		mLblPage3Tip = UnityHelper.GetLabel(transform,"Page3/Tip");
		mLblPage3Tip.text = XmlModel.GetLanguage("family_templeRankNoneData");
	}

	/// <summary>
	/// Maps the chosen popup text back to a rank type by comparing it with localized strings. Type
	/// 1 sends RequestOpenTempleRank(0), type 3 sends RequestOpenTempleRank(1), and both replies
	/// arrive in OpenTempleRank. Type 2 sends the family rank request, whose reply goes to
	/// OpenTempleFamilyRank. If the text matches no key, nothing is sent and rankType stays the
	/// same.
	/// </summary>
	private void OnChangeRankType()
	{
		if(mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType1")))
		{
			rankType = 1;
			mModel.RequestOpenTempleRank(0);
		}
		else if(mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType2")))
		{
			rankType = 2;
			mModel.RequestGetTempleFamilyRank();
		}
		else if(mPopupList.value.Equals(XmlModel.GetLanguage("family_templeRankType3")))
		{
			rankType = 3;
			mModel.RequestOpenTempleRank(1);
		}
	}

	/// <summary>
	/// Opens the person detail popup with the last personal or wealth ranking cached by
	/// OpenTempleRank. The value may be null if no ranking has arrived yet.
	/// </summary>
	private void OnClickHead(GameObject go)
	{
		FamilyTemplePeoplePopup.Show(mFamilyRankingValue);
	}

	/// <summary>
	/// Opens the family detail popup with the last family ranking cached by OpenTempleFamilyRank.
	/// </summary>
	private void OnClickFamily(GameObject go)
	{
		FamilyTempleFamilyPopup.Show(mResultTempleRankingValue);
	}

	/// <summary>
	/// Hides all four pages. Every tab switch calls this first and then activates only the chosen
	/// page.
	/// </summary>
	private void SetAllPage()
	{
		mGoPage1.SetActive(false);
		mGoPage2.SetActive(false);
		mGoPage3.SetActive(false);
		mGoPage4.SetActive(false);
	}

	/// <summary>
	/// Only tabs 1 and 2 have label fields, so only these two labels are reset to the unselected
	/// colour.
	/// </summary>
	private void SetAllToggleLabel()
	{
		mLblTog1.text = "[fcecb6]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
		mLblTog2.text = "[fcecb6]" + XmlModel.GetLanguage("family_templePage2Go") + "[-]";

	}

	/// <summary>
	/// tab3 is the unselected sprite. Each tab handler sets its own sprite to tab4 afterwards.
	/// </summary>
	private void SetAllToggleSprite()
	{
		mSprTog1.spriteName = "tab3";
		mSprTog2.spriteName = "tab3";
		mSprTog3.spriteName = "tab3";
		mSprTog4.spriteName = "tab3";
	}

	private void OnClickTog1(GameObject go)
	{
		if(page == 1)
			return ;
		page = 1;
		SetAllPage();
		mGoPage1.SetActive(true);
		SetAllToggleLabel();
		mLblTog1.text = "[df7513]" + XmlModel.GetLanguage("family_templeTog1") + "[-]";
		SetAllToggleSprite();
		mSprTog1.spriteName = "tab4";
		mModel.RequestOpenTempleBox();
		AudioManager.PlaySound("switch_interface");
	}

	/// <summary>
	/// Unlike the other tabs, this handler does not switch pages. If the user has not donated
	/// (Donated is 0), it shows a 1.5-second alert. Otherwise it requests war data, and
	/// OpenTempleWar switches to page 2 when the response arrives. Until then, page keeps its old
	/// value.
	/// </summary>
	private void OnClickTog2(GameObject go)
	{
		if(page == 2)
			return;

		mRedDot.gameObject.SetActive(false);

		if(mData.Donated==0)
		{
			LabelAlert.Show(XmlModel.GetLanguage("family_xianbaiji"),null,1.5f,888);
		}
		else
		{
			mModel.RequestOpenTempleWar();
			AudioManager.PlaySound("switch_interface");
		}
	}

	private void OnClickTog3(GameObject go)
	{
		if(page == 3)
			return ;
		page = 3;
		SetAllPage();
		mGoPage3.SetActive(true);
		SetAllToggleLabel();
		SetAllToggleSprite();
		mSprTog3.spriteName = "tab4";
		AudioManager.PlaySound("switch_interface");
	}

	private void OnClickTog4(GameObject go)
	{
		if(page == 4)
			return ;
		page = 4;
		SetAllPage();
		mGoPage4.SetActive(true);
		SetAllToggleLabel();
		SetAllToggleSprite();
		mSprTog4.spriteName = "tab4";
		AudioManager.PlaySound("switch_interface");
	}

	/// <summary>
	/// With BoxNum at 0 only a tip popup is shown. With a positive BoxNum the box popup gets the
	/// count and the claim state from RefreshBox.
	/// </summary>
	private void OnClickBox(GameObject go)
	{
		if(mData.BoxNum > 0)
			FamilyTempleBoxPopup.Show(boxState,mData.BoxNum);
		else
			FamilyTempleBoxTipPopup.Show();
	}

	/// <summary>
	/// Row clicks in the attackable-family list bring back a TempleCanWarFamilyValue, which is
	/// handed to the war message popup.
	/// </summary>
	private void OnClickIcon(string type, object data)
	{
		TempleCanWarFamilyValue value = data as TempleCanWarFamilyValue;
		FamilyTempleWarMessagePopup.Show(value);
	}

	/// <summary>
	/// Checks the server hour first. When the check fails, the city list is emptied, the time tip
	/// is shown and the refresh button is hidden, following the same rule as OpenTempleWar.
	/// Otherwise it starts a placebattle fight against the clicked person, passing its Id, three
	/// zeros and its Is_friend flag. It then listens for BattleModel's Close so OnCloseBattle can
	/// reload.
	/// </summary>
	private void OnGoToPlace(string type, object data)
	{
		int currentTime = TimeHelper.GetServerTime(TimeHelper.ticks).Hour;
		if(currentTime >23)
		{
			mListCity.DataProvider.Clear();
			mRobTips.text = XmlModel.GetLanguage("family_canRobTime");
			mRobTips.gameObject.SetActive(true);
			mRobRefresh.gameObject.SetActive(!mRobTips.gameObject.activeSelf);
			return;
		}

		TempleCanFightPersonValue value = data as TempleCanFightPersonValue;
		mBattleModel.RequestBattleFight("placebattle",
			new object[]{value.Id ,0,0,0,value.Is_friend},true,true,true);
		mBattleModel.AddObserver("Close",OnCloseBattle);
	}

	/// <summary>
	/// After a battle closes, it reloads the temple data and runs the rob refresh. That refresh
	/// sends a new war request, so page 2 is rebuilt by OpenTempleWar.
	/// </summary>
	private void OnCloseBattle(object data)
	{
		mModel.RequestOpenTemple();
		OnClickRobRefresh();
	}

	/// <summary>
	/// Caches the ranking for OnClickHead and rebuilds the page 3 list, skipping entries whose Num
	/// is not positive. The header always comes from element 0: its avatar sprite is "h" plus
	/// AvatarID (AvatarID 12 gives "h12") and its name is Nickname, but only when that entry's Num
	/// is positive. A null list, an empty list or a zero first entry hides the header and shows the
	/// no-data tip. The family emblem is hidden because it belongs to the family ranking view.
	/// </summary>
	private void OpenTempleRank(object data)
	{
		FamilyRankingValue value = data as FamilyRankingValue;
		mFamilyRankingValue = value;

		mListRank.DataProvider.Clear();
		if(value.RankingList != null && value.RankingList.Length>0)
		{
			for(int i = 0; i < value.RankingList.Length;++i)
			{
				if(value.RankingList[i].Num>0)
					mListRank.DataProvider.Add(value.RankingList[i]);
			}

			if(value.RankingList[0].Num>0)
			{
				mSprPage3Head.gameObject.SetActive(true);
				mLblPage3Name.gameObject.SetActive(true);
				mSprPage3Head.spriteName = "h"+value.RankingList[0].AvatarID.ToString();
				mLblPage3Name.text = value.RankingList[0].Nickname;
				mLblPage3Tip.gameObject.SetActive(false);
			}
			else
			{
				mSprPage3Head.gameObject.SetActive(false);
				mLblPage3Name.gameObject.SetActive(false);
				mLblPage3Tip.gameObject.SetActive(true);
			}
		}
		else
		{
			mSprPage3Head.gameObject.SetActive(false);
			mLblPage3Name.gameObject.SetActive(false);
			mLblPage3Tip.gameObject.SetActive(true);
		}


		// Any rankType other than 1 gets the wealth title here. Type 2 never gets here, because it
		// uses OpenTempleFamilyRank.
		if(rankType == 1)
			mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType1");
		else
			mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType3");

		mFamilyEM.gameObject.SetActive(false);
	}

	/// <summary>
	/// Works like OpenTempleRank but for families. It hides the person header, caches the value for
	/// OnClickFamily, keeps only entries with a positive Num, and shows the family emblem for
	/// element 0 using its Huid and Family_name. If the list is empty or the first entry has no
	/// count, it shows the no-data tip instead.
	/// </summary>
	private void OpenTempleFamilyRank(object data)
	{
		mLblPage3Title.text = XmlModel.GetLanguage("family_templeRankType2");
		mSprPage3Head.gameObject.SetActive(false);
		mLblPage3Name.gameObject.SetActive(false);

		ResultTempleRankingValue value = data as ResultTempleRankingValue;

		mResultTempleRankingValue = value;

		mListRank.DataProvider.Clear();
		if(value.Temple_list != null && value.Temple_list.Length>0)
		{
			for(int i = 0; i < value.Temple_list.Length ;++i)
			{
				if(value.Temple_list[i].Num>0)
				mListRank.DataProvider.Add(value.Temple_list[i]);
			}

			if(value.Temple_list[0].Num>0)
			{
				mFamilyEM.gameObject.SetActive(true);
				mFamilyEM.SetData(value.Temple_list[0].Huid,value.Temple_list[0].Family_name);
				mLblPage3Tip.gameObject.SetActive(false);
			}
			else
			{
				mFamilyEM.gameObject.SetActive(false);
				mLblPage3Tip.gameObject.SetActive(true);
			}
		}
		else
		{
			mFamilyEM.gameObject.SetActive(false);
			mLblPage3Tip.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Updates only the player's own box count label from the openTemple notification. mData is not
	/// replaced, so the other page 1 values stay as they are until the next Show.
	/// </summary>
	private void OnOpenTemple(object data)
	{
		FamilyTempleValue value = data as FamilyTempleValue;
		mLblSelfNum.text = XmlModel.GetLanguage("family_templeOwnBoxNum") +  value.Temple.BoxNum.ToString();
	}

	/// <summary>
	/// Handles the openTempleWar response. It switches to page 2, highlights tab 2 and removes the
	/// flag on its label. It fills the city list with PersonList when the server hour is inside the
	/// 0 to 23 check. If there are no entries, the empty-list tip is shown. If the hour falls
	/// outside the check, the time tip is shown instead.
	/// </summary>
	private void OpenTempleWar(object data)
	{
		page = 2;
		SetAllPage();
		mGoPage2.SetActive(true);
		SetAllToggleLabel();
		mLblTog2.text = "[df7513]" + XmlModel.GetLanguage("family_templePage2Go") + "[-]";
		SetAllToggleSprite();
		mSprTog2.spriteName = "tab4";
		CityController.RemoveFlag(mLblTog2.transform,false);
		FamilyTempleCanWarFamilyListValue value = data as FamilyTempleCanWarFamilyListValue;


		mGoPage2Bottom2.gameObject.SetActive(true);
		int currentTime =  TimeHelper.GetServerTime(TimeHelper.ticks).Hour;
		if(currentTime>=0 && currentTime<=23)
		{
			mListCity.DataProvider.Clear();
			if(value.PersonList != null && value.PersonList.Length>0)
			{
				for(int i = 0; i<value.PersonList.Length;++i)
				{
					mListCity.DataProvider.Add(value.PersonList[i]);
				}

				mRobTips.gameObject.SetActive(false);
			}
			else
			{
				mRobTips.text = XmlModel.GetLanguage("family_meiyouqianduoliebiao");
				mRobTips.gameObject.SetActive(true);
			}
		}
		else
		{
			mRobTips.text = XmlModel.GetLanguage("family_canRobTime");
			mRobTips.gameObject.SetActive(true);
		}
		// The refresh button and the tip exclude each other: the button is visible only while the
		// tip is hidden.
		mRobRefresh.gameObject.SetActive(!mRobTips.gameObject.activeSelf);
	}

	/// <summary>
	/// Looks up an XmlBuild configuration entry by city id.
	/// </summary>
	private XmlBuild GetCityData(int cityID)
	{
		return XmlModel.Get("XmlBuild",cityID) as XmlBuild;
	}

	/// <summary>
	/// Box state 2 shows the box4 sprite. States 1, 3 and any other value show box3.
	/// </summary>
	private void RefreshBox(object data)
	{
		TempleDailvRewardValue value = data as TempleDailvRewardValue;
		//1 不可领取  2已领取 3可领取
		boxState = value.get;
		if(boxState == 2)
		{
			mTexBox.spriteName = "box4";
		}
		else
		{
			mTexBox.spriteName = "box3";
		}
	}

	/// <summary>
	/// Builds two reward strings from the cached BoxNum, which scales by 100 and by 1000. For
	/// example, BoxNum 3 gives "9,1,300" and "2,1,3000". It shows them in RewardPopup and then
	/// closes the box popup.
	/// </summary>
	private void ShowAward(object data)
	{
		string award1 = "9,1," + (mData.BoxNum * 100).ToString();
		string award2 = "2,1," + (mData.BoxNum *1000).ToString();
		string[] reward = {award1, award2 };
		RewardPopup.Show(reward,string.Empty,true);
		FamilyTempleBoxPopup.Hide();
	}

	/// <summary>
	/// The normal donation sends give type 1 with no cost check or confirmation here.
	/// </summary>
	private void OnClickNormal()
	{
		AudioManager.PlayButtonSound();
		DateTime time = TimeHelper.GetServerTime();
		mModel.RequestTempleGive(1);
	}

	/// <summary>
	/// Confirmation callback that sends the normal donation only when the dialog returns 1.
	/// </summary>
	private void BuyNormal(int args)
	{
		if(args==1)
		{
			mModel.RequestTempleGive(1);
		}
	}

	/// <summary>
	/// The special donation is give type 2. When SettingConfig.isGoldTemple is set, a GoldAlert
	/// confirmation comes first and the gold check runs only if it returns 1. Otherwise the gold
	/// check runs at once. A user with at least 100 gold sends the request. With 99 gold, a pay
	/// prompt appears instead; accepting it hides the modules, opens the Pay module and closes this
	/// popup.
	/// </summary>
	private void OnClickSpecial()
	{
		AudioManager.PlayButtonSound();
		DateTime time = TimeHelper.GetServerTime();

		if(SettingConfig.isGoldTemple)
		{
			GoldAlert.Show(SettingConfig.isGoldTemple,XmlModel.GetLanguage("family_templeSpecialHint"),
				XmlModel.GetLanguage("family_hint"), 3, null, 
				new CloseEventHandler((int args) => {
					if(args==1)
					{
						if(GlobalModel.GetUser().gold >= 100)
						{
							mModel.RequestTempleGive(2);
						}
						else
						{
							Alert rt = Alert.Show(XmlModel.GetLanguage ("under_payTip"),
								null, 2, null, 
								new CloseEventHandler((int Detail) =>
								{
									if (Detail == 1)
									{
										ModuleManager.Hide();
										ModuleManager.Show("Pay");
										Close();
									}
								}));
							rt.LabelYes = XmlModel.GetLanguage("under_pay");
						}
					}
				}));
		}
		else
		{
			if(GlobalModel.GetUser().gold >= 100)
			{
				mModel.RequestTempleGive(2);
			}
			else
			{
				Alert rt = Alert.Show(XmlModel.GetLanguage ("under_payTip"),
					null, 2, null, 
					new CloseEventHandler((int Detail) =>
					{
						if (Detail == 1)
						{
							ModuleManager.Hide();
							ModuleManager.Show("Pay");
							Close();
						}
					}));
				rt.LabelYes = XmlModel.GetLanguage("under_pay");
			}
		}
	}

	/// <summary>
	/// Callback for a confirmation dialog. On 1 it either asks again through a second dialog that
	/// calls Buy (when isGoldTemple is set), or sends give type 2 directly.
	/// </summary>
	private void ToBuy(int args)
	{
		if(args == 1)
		{
			if(SettingConfig.isGoldTemple)
				Alert.Show(XmlModel.GetLanguage("family_templeSpecialHint"),XmlModel.GetLanguage("family_hint"),3,null,Buy);
			else
				mModel.RequestTempleGive(2);
		}
	}

	/// <summary>
	/// Removes each observer registered in Start and the BattleModel Close observer added by
	/// OnGoToPlace. Without this, the models would keep calling methods on a destroyed popup. It
	/// also clears the model's isWaring flag.
	/// </summary>
	protected void OnDestroy()
	{
		if(mModel != null)
		{
			mModel.RemoveObserver("openTempleWar",OpenTempleWar);
			mModel.RemoveObserver("refreshTempleBox",RefreshBox);
			mModel.RemoveObserver("showTempleBoxAward",ShowAward);
			mModel.RemoveObserver("openTemple",OnOpenTemple);
			mModel.RemoveObserver("openTempleRank",OpenTempleRank);
			mModel.RemoveObserver("showTempleFamilyRank",OpenTempleFamilyRank);
			mModel.isWaring = false;
		}
		if(mBattleModel != null)
		{
			mBattleModel.RemoveObserver("Close",OnCloseBattle);
			mBattleModel = null;
		}
	}

	private void OnClickHelp()
	{
		AudioManager.PlayButtonSound();

		LabelScrollPopup.Show(XmlModel.GetLanguage("family_templeDesc"),XmlModel.GetLanguage("family_hint"),null,true);
	}

	/// <summary>
	/// Sends the special donation only when the dialog returns 1.
	/// </summary>
	private void Buy(int args)
	{
		if(args == 1)
		{
			mModel.RequestTempleGive(2);
		}
	}

	/// <summary>
	/// Rebuilds page 1 and the shared lists from mData, and does nothing while mData is null. The
	/// level row in XmlTemple supplies cost_exp for the progress bar: Exp 50 with cost_exp 200
	/// gives "50/200" and a value of 0.25.
	/// </summary>
	protected override void CommitData ()
	{
		if(mData != null)
		{
			XmlTemple xml = XmlModel.Get<XmlTemple>(mData.Info.Lv);
			mLblLevel.text = "Lv." + mData.Info.Lv.ToString();
			mLblProNum.text = mData.Info.Exp.ToString() + "/" + xml.cost_exp.ToString();

			mLblNum.text = xml.divine_box_less.ToString() + "-" + xml.divine_box_max.ToString();
			// The right-hand range is the left range times 1.3, plus 1 when the base is not a
			// multiple of 10, truncated to int. For example, base 15 gives 19.5 + 1 = 20.5, which
			// becomes 20. Base 20 gives exactly 26, which stays 26, so the text is "20-26".
			float flptr = xml.divine_box_less * 1.3f;
			float flptr2 = xml.divine_box_max * 1.3f;
			if (xml.divine_box_less % 10 != 0) { flptr++; }
			if (xml.divine_box_max % 10 != 0) { flptr2 ++; }
			mLblNum2.text = (int)flptr + "-" + (int)flptr2;

			mPro.value = (float)mData.Info.Exp/(float)xml.cost_exp;
	
			mLblSelfNum.text = XmlModel.GetLanguage("family_templeOwnBoxNum") + mData.BoxNum.ToString();
			mLblFamilyNum.text  = mData.FamilyBoxNum.ToString();

			// All four lists are cleared before the loop refills them. Without this, entries would
			// duplicate on every commit.
			mListReport.DataProvider.Clear();
			mListMessage.DataProvider.Clear();
			mListIcon2.DataProvider.Clear();
			mListIcon3.DataProvider.Clear();

			if(mData.EventLogList != null && mData.EventLogList.Length>0)
			{
				for(int i = 0; i<mData.EventLogList.Length;++i)
				{
					TempleEventLogData data = new TempleEventLogData();
					data.value = mData.EventLogList[i];
					// Type 1 logs go into the page 2 report list and into one of two icon lists.
					// If the player's family is the sender, the receiving family name goes into
					// mListIcon2. Otherwise the sending family name goes into mListIcon3. All
					// other log types go into the page 4 message list.
					if(mData.EventLogList[i].Type ==1)
					{
						mListReport.DataProvider.Add(data);

						TempleIconData iconData = new TempleIconData();
						if(mData.EventLogList[i].From_family_id == GlobalModel.GetUser().family_id)
						{
							iconData.name = mData.EventLogList[i].To_family_name;
							iconData.huid = mData.EventLogList[i].Huid;
							mListIcon2.DataProvider.Add(iconData);
						}
						else
						{
							iconData.name = mData.EventLogList[i].From_family_name;
							iconData.huid = mData.EventLogList[i].Huid;
							mListIcon3.DataProvider.Add(iconData);
						}
					}
					else
					{
						mListMessage.DataProvider.Add(data);
					}
					// isPoint is set when a type 1 log has the player's family as either sender or
					// receiver. Nothing here resets it to false.
					if(mData.EventLogList[i].Type ==1)
					{
						if(mData.EventLogList[i].From_family_id == GlobalModel.GetUser().family_id
							|| mData.EventLogList[i].To_family_id == GlobalModel.GetUser().family_id)
							isPoint = true;
					}
				}
			}

			DateTime st =  TimeHelper.GetServerTime();
			// Each empty-list tip is visible only when its list ended up with no rows.
			if(mListReport.DataProvider.Count>0)
			{
				mLblPage2Tips.gameObject.SetActive(false);
			}
			else
			{
				mLblPage2Tips.gameObject.SetActive(true);
			}

			if(mListMessage.DataProvider.Count >0)
			{
				mLblPage4Tips.gameObject.SetActive(false);
			}
			else
			{
				mLblPage4Tips.gameObject.SetActive(true);
			}

			// Before a donation (Donated is 0), both donation buttons are enabled and flagged at
			// offset 65, 25. After one, both are disabled and the flags are removed. OnClickTog2
			// uses the same field to decide whether page 2 may open.
			if(mData.Donated == 0)
			{
				mBtnDiamond.isEnabled = true;
				mBtnGold.isEnabled = true;
				CityController.AddFlag(mBtnGold.transform,65f,25f,"flag",0,false);
				CityController.AddFlag(mBtnDiamond.transform,65f,25f,"flag",0,false);
			}
			else
			{
				mBtnDiamond.isEnabled = false;
				mBtnGold.isEnabled = false;
				CityController.RemoveFlag(mBtnGold.transform,false);
				CityController.RemoveFlag(mBtnDiamond.transform,false);

			}
		}
	}

	/// <summary>
	/// Registers the popup with PopupManager. Only Show calls this, right after the prefab is
	/// instantiated.
	/// </summary>
	private void Open(Transform parent = null)
	{
		PopupManager.AddPopup(gameObject, true, true, parent);
	}
	
	/// <summary>
	/// Clears mInstance before removal, so a Show call after this creates a new popup instead of
	/// reusing the closing one.
	/// </summary>
	private void Close()
	{
		AudioManager.PlayCloseSound();
		mInstance = null;
		PopupManager.RemovePopup(gameObject, true);
	}


	/// <summary>
	/// Uses the same hour check as OnGoToPlace. If it fails, the list is cleared and the time tip
	/// is shown. Otherwise a war request is sent and OpenTempleWar redraws page 2.
	/// </summary>
	private void OnClickRobRefresh()
	{
		int currentTime = TimeHelper.GetServerTime(TimeHelper.ticks).Hour;
		if(currentTime >23)
		{
			mListCity.DataProvider.Clear();
			mRobTips.text = XmlModel.GetLanguage("family_canRobTime");
			mRobTips.gameObject.SetActive(true);
			mRobRefresh.gameObject.SetActive(!mRobTips.gameObject.activeSelf);
			return;
		}
		mModel.RequestOpenTempleWar();
	}

	/// <summary>
	/// The numbers 3 and 4 passed to FamilyTempleOthersPopup match the ranking and log tabs, whose
	/// labels these two buttons reuse.
	/// </summary>
	private void OnClickRanking()
	{
		FamilyTempleOthersPopup.Show(3, mData);
	}

	private void OnClickLog()
	{
		FamilyTempleOthersPopup.Show(4, mData);
	}

	/// <summary>
	/// Loads and opens the prefab only when no instance exists. Later calls update the existing
	/// popup. Each call replaces mData and time, then calls the base class's InvalidNow, so
	/// CommitData works with the new value. The data argument must be non-null, because its Temple
	/// field is read.
	/// </summary>
	public static void Show(FamilyTempleValue data = null, TypeEventHandler handler = null,
		Transform parent = null)
	{
		if (mInstance == null)
		{
			GameObject go = AssetManager.LoadAtModule("FamilyTemplePopup", "Family");
			GameObject obj = GameObject.Instantiate(go) as GameObject;
			mInstance = obj.GetComponent<FamilyTemplePopup>();
			mInstance.Open(parent);

		}
		mInstance.mData = data.Temple;
		mInstance.time = data.Temple.BoxTime;

		mInstance.InvalidNow();
	}
	
	
	/// <summary>
	/// Does nothing when no popup is open. Otherwise it goes through Close, which also clears
	/// mInstance.
	/// </summary>
	public static void Hide()
	{
		if(mInstance != null)
		{
			mInstance.Close();
		}
	}

}
