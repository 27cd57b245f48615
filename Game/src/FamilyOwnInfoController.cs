/*
 * Runs the panel for the player's own family: it shows the family's details, badge icons and inner
 * notice, and acts as the hub for member, board, chest, ranking and supermine actions. Start binds
 * the UI, registers callbacks on FamilyModel, ChatModel and BigMapModel, and then sends the first
 * requests. Replies come back through those callbacks, which fill labels, set counter flags on
 * buttons and open popups. Button clicks and named events from child views and popups, routed
 * through Handler, send more model requests whose replies return the same way. mFamilyData holds
 * the latest family data and mData the latest mine data, and most actions read one of them.
 * OnDestroy removes the callbacks again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamilyOwnInfoController : Controller
{
	private GlobalModel mGlobalModel;

	private CityModel mCityModel;

	private GameObject mGoFamilyIcon;

	private GameObject mGoCenterControls;

	private GameObject mGoBottomControls;

	private GameObject mGoFamilyInfo;

	private GameObject mGoFamilySetInfo;

	private GameObject mGoFamilyPublicInfo;

	private GameObject mGoFamilyName;

	private GameObject mGoInNotice;

	private UIButton[] mBtnCenterControls;

	private UIButton[] mBtnBottomControls;

	/// <summary>
	/// Holds every label under FamilyInfo in hierarchy order. Even indexes get captions in Start,
	/// and the odd indexes 1, 3, 5 and 7 get values in OnGetSelfFamilySucceed.
	/// </summary>
	private UILabel[] mLblInfos;

	private UILabel mLblJoinLevel;

	private UILabel mLblJoinSet;

	private UILabel mLblChestLevel;

	private UILabel mLblPublicInfo;

	private UILabel mLblSupermineStatus;

	private UILabel mLblMainPublicInfo;

	private UISprite mSprIcon1;

	private UISprite mSprIcon2;

	private UISprite mSprIcon3;

	private UISprite mSprInNoticeIcon;

	private FamilyNameSetController mFamilyNameSetController;

	private FamilyInNoticeSetController mFamilyInNoticeSetController;

	private BigMapModel mBigMapModel;

	private FamilyModel mModel;

	/// <summary>
	/// Starts as an empty FamilyListValue and is replaced by each getSelfFamily reply. A reply that
	/// is not a FamilyListValue sets it to null. Owner checks, renames and board requests read
	/// familyVO from it.
	/// </summary>
	private FamilyListValue mFamilyData;

	private UIInput mInputPrivateInfo;

	private UIInput mInputPublicInfo;

	private UILabel mLblPrivateInfo;

	private UILabel mLblPublicInfoTips;

	private UIButton mBtnOriginal;

	private UILabel mLblOriginal;

	private UILabel mLblLan;

	private GameObject mEventRenderParent;

	private GameObject mEventRenderPrefab;

	/// <summary>
	/// Pool of event rows under the scroll view. It only grows; rows beyond the current event count
	/// are hidden rather than removed.
	/// </summary>
	private List<UIFamilyEventRender> mEventRenders;

	/// <summary>
	/// Latest mine and wangcheng reply. It is null until the first reply, and Button8 clicks do
	/// nothing until then.
	/// </summary>
	private BigMapMineInfoAndWangChengValue mData;

	/// <summary>
	/// Time in seconds gathered since the last supermine status refresh in Update.
	/// </summary>
	private float mDeltaTime;

	/// <summary>
	/// Stays true until the first box list reply. That reply, caused by Start's own request, only
	/// updates the counts, while later replies also open the chest popup.
	/// </summary>
	private bool mIsFirstOpen = true;

	private ChatModel mChatModel;

	protected override void Start()
	{
		mChatModel = ModelManager.GetModel<ChatModel>();
		// All callbacks are registered before the requests at the end of Start, so they are in
		// place when those replies are sent back.
		mChatModel.AddObserver("MessageTranslateSucceed", MessageTranslateSucceed);
		mModel = ModelManager.GetModel<FamilyModel>();
		mModel.AddObserver("getSelfFamily", OnGetSelfFamilySucceed);
		mModel.AddObserver("GET_FAMILY_BOX_LIST_SUCCEED", OnGetFamilyBoxListSucceed);
		mModel.AddObserver("GET_FAMILY_BOX_REWARD_SUCCEED", OnGetFamilyBoxRewardSucceed);
		mModel.AddObserver("getAllApply", OnOpenApplyWinSucceed);
		mModel.AddObserver("GET_FAMILY_POWER_ORDER_SUCCEED", GetFamilyPowerOrderSucceed);
		mModel.AddObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);
		mModel.AddObserver("GET_UPDATE_FAMILY_OPEN_MESSAGE_SUCCEED", OnUpdateFamilyOpenMessageSucceed);
		mModel.AddObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", OnGetOpenFamilyBoardSucceed);
		mModel.AddObserver("getAllHistory", OnGetAllHistorySucceed);
		mModel.AddObserver("GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED", OnOpenNextPageFamilyBoardSucceed);
		mModel.AddObserver("GET_WARIT_FAMILY_BOARD_SUCCEED", OnGetWriteFamilyBoardSucceed);
		mModel.AddObserver("GET_SET_UP_FAMILY_BOSS_SUCCEED", OnGetSetUpFamilyBossSucceed);
		mGlobalModel = ModelManager.GetModel<GlobalModel>();
		mBigMapModel = ModelManager.GetModel<BigMapModel>();
		mBigMapModel.AddObserver("GetMineAndWangchengSucceed", OnGetMineAndWangchengSucceed);
		mCityModel = ModelManager.GetModel<CityModel>();
		mGoFamilyIcon = UnityHelper.GetObject(base.transform, "FamilyIcon");
		// The icon stays hidden until OnGetSelfFamilySucceed has set its three badge sprites.
		mGoFamilyIcon.SetActive(false);
		mGoCenterControls = UnityHelper.GetObject(base.transform, "FamilyCenterControls");
		mGoBottomControls = UnityHelper.GetObject(base.transform, "FamilyBottomControls");
		mGoFamilyInfo = UnityHelper.GetObject(base.transform, "FamilyInfo");
		mGoFamilySetInfo = UnityHelper.GetObject(base.transform, "FamilySetInfo");
		mGoFamilyPublicInfo = UnityHelper.GetObject(base.transform, "FamilyPublicInfo");
		mGoInNotice = UnityHelper.GetObject(mGoFamilyPublicInfo, "ScrollView/InNotice");
		mSprInNoticeIcon = UnityHelper.GetSprite(mGoInNotice, "Icon");
		UIEventListener.Get(mSprInNoticeIcon.gameObject).onClick = OnClickToEditPublicInfo;
		mSprIcon1 = UnityHelper.GetSprite(mGoFamilyIcon, "Icon/icon1");
		mSprIcon2 = UnityHelper.GetSprite(mGoFamilyIcon, "Icon/icon2");
		mSprIcon3 = UnityHelper.GetSprite(mGoFamilyIcon, "Icon/icon3");
		mLblLan = UnityHelper.GetLabel(mGoFamilyIcon, "Lan");
		mBtnCenterControls = mGoCenterControls.GetComponentsInChildren<UIButton>();
		// Captions come from language keys by child order, so index 0 gets family_control_5.
		// OnClickControl picks the action by GameObject name, not by this index.
		for (int i = 0; i < mBtnCenterControls.Length; i++)
		{
			UnityHelper.GetLabel(mBtnCenterControls[i], "Label").text = XmlModel.GetLanguage("family_control_" + (i + 5));
			UIEventListener.Get(mBtnCenterControls[i].gameObject).onClick = OnClickControl;
		}
		UIEventListener.Get(mGoFamilyIcon).onClick = OnClickEditIcon;
		mLblMainPublicInfo = UnityHelper.GetLabel(mGoInNotice, "Label");
		UIEventListener.Get(mLblMainPublicInfo.gameObject).onClick = OnClickToEditPublicInfo;
		mBtnOriginal = UnityHelper.GetButton(mGoInNotice, "Original");
		mLblOriginal = UnityHelper.GetLabel(mBtnOriginal, "Label");
		mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
		EventDelegate.Add(mBtnOriginal.onClick, OnClickOriginal);
		mBtnBottomControls = mGoBottomControls.GetComponentsInChildren<UIButton>();
		// Bottom captions start at family_control_9, so index j gets key j+9. Index 3 of this
		// array carries the supermine flag.
		for (int j = 0; j < mBtnBottomControls.Length; j++)
		{
			UnityHelper.GetLabel(mBtnBottomControls[j], "Label").text = XmlModel.GetLanguage("family_control_" + (j + 9));
			UIEventListener.Get(mBtnBottomControls[j].gameObject).onClick = OnClickControl;
		}
		mLblSupermineStatus = UnityHelper.GetLabel(mGoBottomControls, "Button8/Status");
		mLblInfos = mGoFamilyInfo.GetComponentsInChildren<UILabel>();
		// Only even indexes get captions: k=0 reads family_info_name_1 and k=2 reads
		// family_info_name_3.
		for (int k = 0; k < mLblInfos.Length; k++)
		{
			if (k % 2 == 0)
			{
				mLblInfos[k].text = XmlModel.GetLanguage("family_info_name_" + (k + 1));
			}
		}
		mGoFamilyName = UnityHelper.GetObject(mGoFamilyInfo, "FamilyName");
		UIEventListener.Get(mGoFamilyName).onClick = OnClickFamilyName;
		mFamilyNameSetController = UnityHelper.Get<FamilyNameSetController>(base.transform, "SetPopup/FamilyNameSetView");
		// Both set views report back through Handler with named events such as
		// ConfirmChangeFamilyShortName.
		mFamilyNameSetController.Handler = Handler;
		EventDelegate.Add(UnityHelper.GetButton(mGoFamilySetInfo, "History").onClick, OnClickHistory);
		mLblPrivateInfo = UnityHelper.GetLabel(base.transform, "FamilySetInfo/Input/Label");
		mInputPublicInfo = UnityHelper.Get<UIInput>(base.transform, "FamilySetInfo/Input");
		mFamilyInNoticeSetController = UnityHelper.Get<FamilyInNoticeSetController>(base.transform, "SetPopup/FamilyInNoticeSetView");
		mFamilyInNoticeSetController.Handler = Handler;
		mLblJoinLevel = UnityHelper.GetLabel(mGoFamilySetInfo, "JoinLevel");
		mLblJoinSet = UnityHelper.GetLabel(mGoFamilySetInfo, "JoinSet");
		mLblChestLevel = UnityHelper.GetLabel(mGoFamilySetInfo, "ChestLevel");
		mLblPublicInfo = UnityHelper.GetLabel(mGoFamilySetInfo, "Label");
		mEventRenderParent = UnityHelper.GetObject(mGoFamilyPublicInfo, "ScrollView");
		mEventRenderPrefab = AssetManager.LoadAtModule("FamilyEventRender", "Family");
		mEventRenders = new List<UIFamilyEventRender>();
		// The flag on the first center button shows the unread board count, and clicking that
		// button removes it.
		if (mGlobalModel.FamilyBoardNum > 0)
		{
			CityController.AddFlag(mBtnCenterControls[0].transform, 61f, 25f, "flag", mGlobalModel.FamilyBoardNum);
		}
		else
		{
			CityController.RemoveFlag(mBtnCenterControls[0].transform);
		}
		mFamilyData = new FamilyListValue();
		mModel.RequestGetAllMember();
		mModel.DoGetFamilyBoxList();
		mBigMapModel.DoGetMineAndWangcheng();
		base.Start();
		// base.Start runs first; afterwards Update, and with it the supermine countdown, stays off
		// while the component is disabled.
		base.enabled = false;
	}

	protected override void OnDestroy()
	{
		// The null check covers the case where Start never ran. The BigMapModel callback is
		// removed inside this block because Start sets both models together.
		if (mModel != null)
		{
			mModel.RemoveObserver("getSelfFamily", OnGetSelfFamilySucceed);
			mModel.RemoveObserver("GET_FAMILY_BOX_LIST_SUCCEED", OnGetFamilyBoxListSucceed);
			mModel.RemoveObserver("GET_FAMILY_BOX_REWARD_SUCCEED", OnGetFamilyBoxRewardSucceed);
			mModel.RemoveObserver("getAllApply", OnOpenApplyWinSucceed);
			mModel.RemoveObserver("GET_FAMILY_POWER_ORDER_SUCCEED", GetFamilyPowerOrderSucceed);
			mModel.RemoveObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", OnGetFamilyOpenMessageSucceed);
			mModel.RemoveObserver("GET_UPDATE_FAMILY_OPEN_MESSAGE_SUCCEED", OnUpdateFamilyOpenMessageSucceed);
			mModel.RemoveObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", OnGetOpenFamilyBoardSucceed);
			mModel.RemoveObserver("getAllHistory", OnGetAllHistorySucceed);
			mModel.RemoveObserver("GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED", OnOpenNextPageFamilyBoardSucceed);
			mModel.RemoveObserver("GET_WARIT_FAMILY_BOARD_SUCCEED", OnGetWriteFamilyBoardSucceed);
			mModel.RemoveObserver("GET_SET_UP_FAMILY_BOSS_SUCCEED", OnGetSetUpFamilyBossSucceed);
			mModel = null;
			mBigMapModel.RemoveObserver("GetMineAndWangchengSucceed", OnGetMineAndWangchengSucceed);
		}
		if (mChatModel != null)
		{
			mChatModel.RemoveObserver("MessageTranslateSucceed", MessageTranslateSucceed);
		}
	}

	private void Update()
	{
		// Subtracting 1 instead of resetting keeps the remainder. For example, 0.7 + 0.5 = 1.2
		// refreshes once and keeps 0.2, so refreshes average one per second.
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1f)
		{
			mDeltaTime -= 1f;
			UpdateSupermineStatus();
		}
	}

	private void OnClickOriginal()
	{
		// The button label works as the state. While it reads family_fanyi, a click asks for a
		// translation; otherwise the original Inner_desc is restored.
		if (mLblMainPublicInfo.text == string.Empty)
		{
			LabelAlert.Show(XmlModel.GetLanguage("family_meiyoufanyi"));
		}
		else if (mLblOriginal.text == XmlModel.GetLanguage("family_fanyi"))
		{
			// The label switches before the reply arrives. Newlines become '#' for the request,
			// and MessageTranslateSucceed turns them back.
			mLblOriginal.text = XmlModel.GetLanguage("family_yuanwen");
			mChatModel.DoMessageTranslate(mLblMainPublicInfo.text.Replace("\n", "#"));
		}
		else
		{
			mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
			mLblMainPublicInfo.text = mFamilyData.familyVO.Inner_desc;
		}
	}

	private void OnClickToEditPublicInfo(GameObject go = null)
	{
		// Only the owner may edit: Owner_id is parsed as an int and compared with the current
		// user's id. The editor opens prefilled with the current inner notice.
		if (int.Parse(mFamilyData.familyVO.Owner_id) == GlobalModel.GetUser().id)
		{
			mFamilyInNoticeSetController.SetDefaultText(mFamilyData.familyVO.Inner_desc);
			mFamilyInNoticeSetController.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Routes named events from the name and notice set views, the settings popup, the board popup
	/// and the power rank popup. Names it does not know are ignored, and the results of model
	/// requests arrive through the callbacks.
	/// </summary>
	private void Handler(string name, object data)
	{
		if (name == "CloseChangeFamilyShortName")
		{
			mFamilyNameSetController.gameObject.SetActive(false);
		}
		else if (name == "ConfirmChangeFamilyShortName")
		{
			// A rename keeps the current lang_type; ChangeLanHandler uses the same request with
			// the current pname and a new language.
			mModel.DoChangeFamilyShortName(data.ToString(), mFamilyData.familyVO.lang_type);
			mFamilyNameSetController.gameObject.SetActive(false);
		}
		else if (name == "CloseChangeFamilyInNotice")
		{
			mFamilyInNoticeSetController.gameObject.SetActive(false);
		}
		else if (name == "ConfirmChangeFamilyInNotice")
		{
			string innerDesc = (string)data;
			mModel.RequestUpdateInnerDesc(innerDesc);
			mFamilyInNoticeSetController.gameObject.SetActive(false);
		}
		else if (name == "ChangeInnerDesc")
		{
			string desc = (string)data;
			mModel.RequestUpdateDesc(desc);
		}
		else if (name == "OpenApplyWin")
		{
			mModel.RequestGetAllApply();
		}
		else if (name == "OpenSetWin")
		{
			FamilySetWinData familySetWinData = new FamilySetWinData();
			familySetWinData.is_check = mModel.selfFamilyValue.familyVO.Is_check;
			familySetWinData.level = mModel.selfFamilyValue.familyVO.Check_lv;
			familySetWinData.desc = mModel.selfFamilyValue.familyVO.Desc;
			FamilySetPopup.Show(familySetWinData, OnChangeSet);
		}
		else if (name == "WriteFamilyBoard")
		{
			string message = data.ToString();
			mModel.DoWriteFamilyBoard(mFamilyData.familyVO.Id, message);
		}
		else if (name == "LoadFamilyBoard")
		{
			// Loading asks for page NowMessagePage + 1, and LeaveFamilyBoard resets the page to 1
			// so the board starts from the first page when opened again.
			int pageIndex = mModel.NowMessagePage + 1;
			mModel.DoGetFamilyBoard(mFamilyData.familyVO.Id, pageIndex);
		}
		else if (name == "LeaveFamily")
		{
			mModel.RequestGetOutFamily();
		}
		else if (name == "LeaveFamilyBoard")
		{
			mModel.NowMessagePage = 1;
		}
		else if (name == "SendFamilyMail")
		{
			// The minimum town level is a number stored in the language table. If it parsed to 10,
			// a town level of 9 would show the alert, formatted with that same entry.
			if (mCityModel.townLevel < int.Parse(XmlModel.GetLanguage("family_send_mail_level")))
			{
				LabelAlert.Show(string.Format(XmlModel.GetLanguage("family_send_mail_xianzhi"), XmlModel.GetLanguage("family_send_mail_level")));
			}
			else
			{
				FamilyMailPopup.Show();
			}
		}
		else if (name == "ChangeLan")
		{
			// Only family_place 1 may change the family language.
			if (GlobalModel.GetUser().family_place != 1)
			{
				LabelAlert.Show(XmlModel.GetLanguage("family_qunaxianbuzu"));
			}
			else
			{
				FamilyChangeLanPopup.Show(mFamilyData.familyVO.lang_type, ChangeLanHandler);
			}
		}
	}

	private void ChangeLanHandler(string name, object data)
	{
		if (name == "ChangeLan")
		{
			XmlGuildSetLan xmlGuildSetLan = data as XmlGuildSetLan;
			// Sends the chosen entry's seq_num as the new lang_type together with the unchanged
			// pname.
			mModel.DoChangeFamilyShortName(mFamilyData.familyVO.pname, xmlGuildSetLan.seq_num);
		}
	}

	private void OnGetSetUpFamilyBossSucceed(object data)
	{
		if (mBigMapModel != null)
		{
			// After the boss is set up, the mine data is requested again so the status label and
			// event rows refresh.
			mBigMapModel.DoGetMineAndWangcheng();
		}
	}

	private void OnChangeSet(string type, object data)
	{
		FamilySetWinData familySetWinData = data as FamilySetWinData;
		mModel.RequestFamilySet(familySetWinData.is_check, familySetWinData.level);
	}

	private void OnGetSelfFamilySucceed(object data)
	{
		FamilyListValue familyListValue = data as FamilyListValue;
		mFamilyData = familyListValue;
		if (familyListValue != null)
		{
			// An empty pname shows the name alone; otherwise the label reads "[pname]Name".
			if (familyListValue.familyVO.pname == string.Empty)
			{
				mLblInfos[1].text = familyListValue.familyVO.Name;
			}
			else
			{
				mLblInfos[1].text = "[" + familyListValue.familyVO.pname + "]" + familyListValue.familyVO.Name;
			}
			mLblInfos[3].text = familyListValue.familyVO.Cur_player + "/" + familyListValue.familyVO.Max_player;
			mLblInfos[5].text = familyListValue.familyVO.Owner_name;
			// N0 adds group separators and drops decimals using the current culture, so 1234567
			// may show as "1,234,567".
			mLblInfos[7].text = familyListValue.familyVO.battle_num.ToString("N0");
			// Huid is split on commas and its first three parts become sprite names with the
			// prefixes 1_, 2_ and 3_. For example, "4,7,2" gives 1_4, 2_7 and 3_2.
			string[] icons = familyListValue.familyVO.Huid.Split(',');
			mSprIcon1.spriteName = "1_" + icons[0];
			mSprIcon2.spriteName = "2_" + icons[1];
			mSprIcon3.spriteName = "3_" + icons[2];
			mGoFamilyIcon.SetActive(true);
			mLblMainPublicInfo.text = familyListValue.familyVO.Inner_desc;
			mLblPublicInfo.text = familyListValue.familyVO.Desc;
			// A lang_type of 0 falls back to language entry 1.
			XmlGuildSetLan xmlGuildSetLan = XmlModel.Get<XmlGuildSetLan>((familyListValue.familyVO.lang_type == 0) ? 1 : familyListValue.familyVO.lang_type);
			mLblLan.text = XmlModel.GetLanguage("family_zhuyaoyuyan") + " : [00ff00]" + xmlGuildSetLan.lan;
		}
	}

	private void OnOpenApplyWinSucceed(object data)
	{
		// Opening the apply list clears the global red marker.
		mGlobalModel.isShowRed = false;
		FamilyApplyListPopup.Show(data as FamilyApplyListValue, ApplyHandler);
	}

	private void GetFamilyPowerOrderSucceed(object data)
	{
		// The rank popup is not shown while the public information popup is active.
		if (!FamilyPublicInformationPopup.IsActive)
		{
			PresultFamilyPowerListValue powerList = data as PresultFamilyPowerListValue;
			FamilyPowerRankPopup.Show(powerList, Handler);
		}
	}

	private void ApplyHandler(string type, object data)
	{
		// A null data keeps an empty ApplyListValue. The "all" cases ignore it and send user id 0
		// with the all flag set.
		ApplyListValue applyListValue = new ApplyListValue();
		if (data != null)
		{
			applyListValue = (data as ApplyListValue);
		}
		switch (type)
		{
		case "oneAgree":
			mModel.RequestApply(applyListValue.user_id, false);
			break;
		case "allAgree":
			mModel.RequestApply(0, true);
			break;
		case "oneRefuse":
			mModel.RequestRefuse(applyListValue.user_id, false);
			break;
		case "allRefuse":
			mModel.RequestRefuse(0, true);
			break;
		}
	}

	private void OnGetFamilyBoxListSucceed(object data)
	{
		PresultFamilyBoxListValue presultFamilyBoxListValue = data as PresultFamilyBoxListValue;
		// An open chest popup is refreshed in place. After the first reply, the popup is also
		// shown.
		if (FamilyChestPopup.IsShowing)
		{
			FamilyChestPopup.UpdateData(presultFamilyBoxListValue);
		}
		if (!mIsFirstOpen)
		{
			FamilyChestPopup.Show(presultFamilyBoxListValue);
		}
		// Counts boxes with ctype 1 for the flag on center button 3. If boxlist is null the flag
		// is left unchanged, but a count of 0 is still stored globally.
		int num = 0;
		if (presultFamilyBoxListValue.listvo.boxlist != null)
		{
			AllUserBoxValue[] boxlist = presultFamilyBoxListValue.listvo.boxlist;
			foreach (AllUserBoxValue allUserBoxValue in boxlist)
			{
				if (allUserBoxValue.ctype == 1)
				{
					num++;
				}
			}
			if (num > 0)
			{
				CityController.AddFlag(mBtnCenterControls[3].transform, 61f, 25f, "flag", num);
			}
			else
			{
				CityController.RemoveFlag(mBtnCenterControls[3].transform);
			}
		}
		mGlobalModel.FamilyBoxNum = num;
		mGlobalModel.UpdateFamilyFlag();
		mIsFirstOpen = false;
	}

	private void OnGetFamilyBoxRewardSucceed(object data)
	{
		// Sets the claimed box to ctype 0 in the model's cached list and counts the other ctype 1
		// boxes. If three were 1 and one is claimed, boxNum becomes 2.
		int boxId = (int)data;
		int boxNum = 0;
		AllUserBoxValue[] boxlist = mModel.FamilyBoxListValue.listvo.boxlist;
		foreach (AllUserBoxValue allUserBoxValue in boxlist)
		{
			if (allUserBoxValue.id == boxId)
			{
				allUserBoxValue.ctype = 0;
			}
			else if (allUserBoxValue.ctype == 1)
			{
				boxNum++;
			}
		}
		mGlobalModel.FamilyBoxNum = boxNum;
		mGlobalModel.UpdateFamilyFlag();
		if (boxNum > 0)
		{
			CityController.AddFlag(mBtnCenterControls[3].transform, 61f, 25f, "flag", boxNum);
		}
		else
		{
			CityController.RemoveFlag(mBtnCenterControls[3].transform);
		}
	}

	private void OnGetFamilyOpenMessageSucceed(object data)
	{
		if (!FamilyPublicInformationPopup.IsActive)
		{
			AllFamilyOpenMessageValue openMessage = data as AllFamilyOpenMessageValue;
			FamilyPublicInformationPopup.Show(openMessage, OnChangeSelected, 2);
		}
	}

	private void OnUpdateFamilyOpenMessageSucceed(object data)
	{
		FamilyPublicInformationPopup.UpdateMessage(data.ToString());
	}

	private void OnGetOpenFamilyBoardSucceed(object data)
	{
		PresultOpenFamilyBoardValue presultOpenFamilyBoardValue = data as PresultOpenFamilyBoardValue;
		if (!FamilyPublicInformationPopup.IsActive)
		{
			FamilyDiplomaticMessagePopup.Show(presultOpenFamilyBoardValue.listvo, Handler);
		}
		// Opening the board clears the unread board count and refreshes the family flag.
		mGlobalModel.FamilyBoardNum = 0;
		mGlobalModel.UpdateFamilyFlag();
	}

	private void OnGetAllHistorySucceed(object data)
	{
		FamilyHistoryPopup.Show(data as FamilyHistoryValue);
	}

	private void OnOpenNextPageFamilyBoardSucceed(object data)
	{
		PresultOpenFamilyBoardValue presultOpenFamilyBoardValue = data as PresultOpenFamilyBoardValue;
		// A next page is only added while the public information popup is not active.
		if (!FamilyPublicInformationPopup.IsActive)
		{
			FamilyDiplomaticMessagePopup.AddNextPageMsg(presultOpenFamilyBoardValue.listvo);
		}
	}

	private void OnGetMineAndWangchengSucceed(object data)
	{
		mData = (data as BigMapMineInfoAndWangChengValue);
		// An entry with stype 6 marks a running supermine event. If one exists, the flag and
		// status2 are shown and the countdown is stopped; otherwise status1 is shown and the flag
		// is removed.
		BigMapMineInfoValue eventInfo = GetEventInfo(6);
		if (eventInfo == null)
		{
			mLblSupermineStatus.color = Color.green;
			mLblSupermineStatus.text = XmlModel.GetLanguage("family_supermine_status1");
			CityController.RemoveFlag(mBtnBottomControls[3].transform);
		}
		else
		{
			CityController.AddFlag(mBtnBottomControls[3].transform, 94f, 25f, "flag", 0);
			mLblSupermineStatus.color = Color.green;
			mLblSupermineStatus.text = XmlModel.GetLanguage("family_supermine_status2");
			base.enabled = false;
		}
		int eventNum = (mData.wangChengInfo == null) ? 0 : mData.wangChengInfo.Length;
		// New rows are created only for events beyond the current pool size, and each is wired to
		// OnEventTrigger.
		for (int i = mEventRenders.Count; i < eventNum; i++)
		{
			GameObject go = NGUITools.AddChild(mEventRenderParent, mEventRenderPrefab);
			UIFamilyEventRender uIFamilyEventRender = go.GetComponent<UIFamilyEventRender>();
			uIFamilyEventRender.eventHandler = OnEventTrigger;
			mEventRenders.Add(uIFamilyEventRender);
		}
		for (int j = 0; j < mEventRenders.Count; j++)
		{
			mEventRenders[j].gameObject.SetActive(j < eventNum);
			if (j < eventNum)
			{
				mEventRenders[j].Data = mData.wangChengInfo[j];
				// Rows are spaced 100 apart starting at -55, so row 2 sits at -255.
				mEventRenders[j].transform.localPosition = new Vector3(0f, -55f - 100f * (float)j);
			}
		}
		// The notice moves below the rows to -100 - 100n, so two events put it at -300; with no
		// events it sits at -96.
		float y = (eventNum != 0) ? (-100f - (float)mData.wangChengInfo.Length * 100f) : (-96f);
		mGoInNotice.transform.localPosition = new Vector3(0f, y);
	}

	private void OnEventTrigger(string type, object data)
	{
		BigMapMineInfoValue bigMapMineInfoValue = data as BigMapMineInfoValue;
		if (type == "Click")
		{
			// A click hides the module and moves the big map to the event's cell.
			AudioManager.PlayButtonSound();
			ModuleManager.Hide();
			mBigMapModel.MoveToCell(bigMapMineInfoValue.x, bigMapMineInfoValue.y);
		}
	}

	private void UpdateSupermineStatus()
	{
		// Remaining time is timeEnd minus the current ticks, clamped at 0. For example, timeEnd
		// 1000 and ticks 940 show 60 seconds. At 0, Update is switched off.
		int seconds = Mathf.Max(0, mData.mineDtimeInfo.timeEnd - (int)TimeHelper.ticks);
		mLblSupermineStatus.text = TimeHelper.GetString(seconds);
		if (seconds == 0)
		{
			base.enabled = false;
		}
	}

	private void OnGetWriteFamilyBoardSucceed(object data)
	{
		// The new board entry is built locally from the family data and the current user instead
		// of fetching the board again.
		if (!FamilyPublicInformationPopup.IsActive)
		{
			string info = data.ToString();
			AllFamilyBoardValue allFamilyBoardValue = new AllFamilyBoardValue();
			allFamilyBoardValue.msg = info;
			allFamilyBoardValue.huid = mFamilyData.familyVO.Huid;
			allFamilyBoardValue.name = mFamilyData.familyVO.Name;
			allFamilyBoardValue.pnam = mFamilyData.familyVO.pname;
			allFamilyBoardValue.nickname = GlobalModel.GetUser().nickname;
			allFamilyBoardValue.family_id = mFamilyData.familyVO.Id;
			allFamilyBoardValue.family_place = GlobalModel.GetUser().family_place;
			FamilyDiplomaticMessagePopup.AddMsg(allFamilyBoardValue);
		}
	}

	private void MessageTranslateSucceed(object data)
	{
		// Replies are applied only while neither the board popup nor the public information popup
		// is active. The '#' marks are turned back into newlines.
		if (!FamilyDiplomaticMessagePopup.IsActive && !FamilyPublicInformationPopup.IsActive)
		{
			mLblOriginal.text = XmlModel.GetLanguage("family_yuanwen");
			string translation = data.ToString();
			mLblMainPublicInfo.text = translation.Replace("#", "\n");
		}
	}

	private void OnChangeSelected(string name, object data)
	{
		// Handles events from the public information popup.
		if (name == "ChangeFamilyOutNotice")
		{
			mModel.DoUpdateFamilyOpenMessage(data.ToString());
		}
		else if (name == "CheckOtherFamilyMember")
		{
			FamilyMemberListPopup.Show(4, null, mModel.selfFamilyValue);
		}
		else if (name == "CheckFamilyMemberPower")
		{
			mModel.DoGetFamilyPowerOrder((int)data, 1);
		}
		else if (name == "CheckOtherFamilyPublicMessage")
		{
			int familyId = (int)data;
			// Type 1 is sent when the id is the user's own family and 0 otherwise, always starting
			// at page 1.
			int type = (familyId != GlobalModel.GetUser().family_id) ? 0 : 1;
			mModel.DoGetFamilyBoard(familyId, 1, type);
		}
	}

	protected override void CommitData()
	{
	}

	private void OnClickFamilyName(GameObject go)
	{
		AudioManager.PlayButtonSound();
		// Opens the rename view only for the owner and only if it is not already showing.
		if (!mFamilyNameSetController.gameObject.activeSelf && int.Parse(mFamilyData.familyVO.Owner_id) == GlobalModel.GetUser().id)
		{
			mFamilyNameSetController.gameObject.SetActive(true);
		}
	}

	private void OnClickEditIcon(GameObject go = null)
	{
		AudioManager.PlayButtonSound();
		// Only the owner may change the badge. The popup gets the current Huid and the family
		// Level, and OnChangeIcon sends the chosen badge string.
		if (int.Parse(mFamilyData.familyVO.Owner_id) == GlobalModel.GetUser().id)
		{
			FamilyChangeIconPopup.Show(mFamilyData.familyVO.Huid, mFamilyData.familyVO.Level, OnChangeIcon);
		}
	}

	private void OnChangeIcon(object data)
	{
		AudioManager.PlayButtonSound();
		string huid = data.ToString();
		mModel.RequestFamilyBadge(huid);
	}

	/// <summary>
	/// Chooses the action by the clicked button's GameObject name; any other name than Button1 to
	/// Button8 does nothing.
	/// </summary>
	private void OnClickControl(GameObject go)
	{
		AudioManager.PlayButtonSound();
		if (go.name == "Button1")
		{
			// Removes the unread flag right away, before the board reply arrives.
			CityController.RemoveFlag(mBtnCenterControls[0].transform);
			mModel.DoGetFamilyBoard(mFamilyData.familyVO.Id);
		}
		else if (go.name == "Button2")
		{
			FamilyMemberListPopup.Show(1, null, mModel.selfFamilyValue);
		}
		else if (go.name == "Button3")
		{
			// Resetting IsActive lets OnGetFamilyOpenMessageSucceed open the popup when the reply
			// arrives.
			FamilyPublicInformationPopup.IsActive = false;
			mModel.DoGetFamilyOpenMessage(mFamilyData.familyVO.Id);
		}
		else if (go.name == "Button4")
		{
			// mIsFirstOpen is false after Start's reply, so this reply opens the chest popup.
			mModel.DoGetFamilyBoxList();
		}
		else if (go.name == "Button5")
		{
			FamilyStorePopup.Show();
		}
		else if (go.name == "Button6")
		{
			mModel.DoGetFamilyPowerOrder(mFamilyData.familyVO.Id, 1);
		}
		else if (go.name == "Button7")
		{
			FamilySettingPopup.Show(mFamilyData, Handler);
		}
		else
		{
			if (!(go.name == "Button8") || mData == null)
			{
				return;
			}
			// With no supermine event, an ifirst of 0 shows the boss details. Otherwise only
			// family_place 1 or 2 may continue. If BigMap is the current drag module it is hidden
			// with an alert; otherwise the big map opens in supermine mode. With a running event,
			// the map moves to its cell.
			BigMapMineInfoValue eventInfo = GetEventInfo(6);
			if (eventInfo == null)
			{
				if (mFamilyData.ifirst == 0)
				{
					FamilyBossDetailPopup.Show(null);
					return;
				}
				UserValue user = mGlobalModel.User;
				if (user.family_place != 1 && user.family_place != 2)
				{
					LabelAlert.Show(XmlModel.GetLanguage("family_quanxianbuzu"));
				}
				else if (ModuleManager.CurDrag.name == "BigMap")
				{
					ModuleManager.Hide();
					LabelAlert.Show(XmlModel.GetLanguage("bigmap_dianfangzhikuang"));
				}
				else
				{
					mBigMapModel.DefaultType = BigMapModel.OpenType.Supermine;
					ModuleManager.Show("BigMap", false);
				}
			}
			else
			{
				ModuleManager.Hide();
				mBigMapModel.MoveToCell(eventInfo.x, eventInfo.y);
			}
		}
	}

	/// <summary>
	/// Returns the first wangcheng entry whose stype matches, or null when there is no data or no
	/// match.
	/// </summary>
	private BigMapMineInfoValue GetEventInfo(int type)
	{
		if (mData != null && mData.wangChengInfo != null)
		{
			for (int i = 0; i < mData.wangChengInfo.Length; i++)
			{
				if (mData.wangChengInfo[i].stype == type)
				{
					return mData.wangChengInfo[i];
				}
			}
		}
		return null;
	}

	private void OnClickHistory()
	{
		AudioManager.PlayButtonSound();
		// The reply arrives through getAllHistory and opens the history popup.
		mModel.RequestGetFamilyHistory();
	}
}
