/*
 * Shows a single shared popup with a family's public details: its name, member count, owner,
 * power, join rules, public notice, three icon parts and main language. Show stores the data,
 * handler, open type and family id, then hides the power rank and member list popups. When no data
 * was given, CommitData asks FamilyModel for it by family id and renders once
 * GET_FAMILY_OPEN_MESSAGE_SUCCEED returns. Four control buttons open the message board, request
 * the member power order for one of two popups, or open mail to the owner, and each result returns
 * through an observer registered in Start. The owner can edit the notice, and any viewer can
 * toggle a ChatModel translation of it. OnClickClose unregisters every observer, tells the handler
 * "ClosePopup", clears the instance and reshows the two hidden popups.
 */
using System;
using UnityEngine;

/// <summary>
/// Family public information popup.
/// </summary>
public class FamilyPublicInformationPopup : Popup
{
	/// <summary>
	/// The one live popup; null means Show must instantiate the prefab.
	/// </summary>
	private static FamilyPublicInformationPopup mInstance;

	private GameObject mGoFamilyIcon;

	private GameObject mGoControls;

	private GameObject mGoFamilyInfo;

	private GameObject mGoFamilySetInfo;

	private GameObject mGoFamilyPublicInfo;

	private UIButton mBtnClose;

	private UIButton mBtnJoin;

	/// <summary>
	/// The control buttons in child order; their names Button1 to Button4 choose the action in
	/// OnClickControl.
	/// </summary>
	private UIButton[] mBtnControls;

	/// <summary>
	/// The labels alternate between caption and value: the even indices get localized captions in
	/// Start, while indices 1, 3, 5 and 7 get the values in CommitData.
	/// </summary>
	private UILabel[] mLblInfos;

	private UILabel mLblJoin;

	private UILabel mLblJoinLevel;

	private UILabel mLblJoinSet;

	private UILabel mLblChestLevel;

	private UILabel mLblPublicInfo;

	private UILabel mLblMainPublicInfo;

	private UISprite mSprIcon1;

	private UISprite mSprIcon2;

	private UISprite mSprIcon3;

	private UIButton mBtnOriginal;

	private UILabel mLblOriginal;

	private FamilyInNoticeSetController mFamilyInNoticeSetController;

	private UIPanel mPanelMainPublicInfo;

	private UIPanel mPanelInNoticeSet;

	private UILabel mLblLan;

	private TypeEventHandler mHandler;

	private AllFamilyOpenMessageValue mData;

	/// <summary>
	/// The join button is shown only when this is 1.
	/// </summary>
	private int mOpenType;

	/// <summary>
	/// Used only to request the data when Show is given null data.
	/// </summary>
	private int mFamilyId;

	/// <summary>
	/// Chooses which popup the power order result opens: false for the member list, true for the
	/// power rank.
	/// </summary>
	private bool mIsCheckPower;

	private FamilyModel mModel;

	private ChatModel mChatModel;

	protected override void Start()
	{
		this.mChatModel = ModelManager.GetModel<ChatModel>();
		// Each observer added here is removed in OnClickClose; a new observer needs its matching
		// removal there.
		this.mChatModel.AddObserver("MessageTranslateSucceed", new NotificationObserver(this.MessageTranslateSucceed));
		this.mModel = ModelManager.GetModel<FamilyModel>();
		this.mModel.AddObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", new NotificationObserver(this.OnGetFamilyOpenMessageSucceed));
		this.mModel.AddObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnGetOpenFamilyBoardSucceed));
		this.mModel.AddObserver("GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnOpenNextPageFamilyBoardSucceed));
		this.mModel.AddObserver("GET_WARIT_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnGetWriteFamilyBoardSucceed));
		this.mModel.AddObserver("GET_FAMILY_POWER_ORDER_SUCCEED", new NotificationObserver(this.GetFamilyPowerOrderSucceed));
		UnityHelper.GetLabel(base.transform, "Title/Label").text = XmlModel.GetLanguage("family_gongkaixinxi");
		this.mBtnClose = UnityHelper.GetButton(base.transform, "Title/Close");
		this.mBtnJoin = UnityHelper.GetButton(base.transform, "Join");
		this.mBtnJoin.gameObject.SetActive(false);
		this.mLblJoin = UnityHelper.GetLabel(this.mBtnJoin, "Label");
		this.mLblJoin.text = XmlModel.GetLanguage("family_lijijiaru");
		this.mGoFamilyIcon = UnityHelper.GetObject(base.transform, "FamilyIcon");
		this.mGoControls = UnityHelper.GetObject(base.transform, "FamilyControls");
		this.mGoFamilyInfo = UnityHelper.GetObject(base.transform, "FamilyInfo");
		this.mGoFamilySetInfo = UnityHelper.GetObject(base.transform, "FamilySetInfo");
		this.mGoFamilyPublicInfo = UnityHelper.GetObject(base.transform, "FamilyPublicInfo");
		this.mSprIcon1 = UnityHelper.GetSprite(this.mGoFamilyIcon, "Icon/icon1");
		this.mSprIcon2 = UnityHelper.GetSprite(this.mGoFamilyIcon, "Icon/icon2");
		this.mSprIcon3 = UnityHelper.GetSprite(this.mGoFamilyIcon, "Icon/icon3");
		this.mLblLan = UnityHelper.GetLabel(this.mGoFamilyIcon, "Lan");
		// Label keys follow child order, so the first button gets "family_control_1", the second
		// "family_control_2", and so on.
		this.mBtnControls = this.mGoControls.GetComponentsInChildren<UIButton>();
		for (int i = 0; i < this.mBtnControls.Length; i++)
		{
			UnityHelper.GetLabel(this.mBtnControls[i], "Label").text = XmlModel.GetLanguage("family_control_" + (i + 1));
			UIEventListener.Get(this.mBtnControls[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickControl);
		}
		this.mBtnOriginal = UnityHelper.GetButton(this.mGoFamilyPublicInfo, "Original");
		EventDelegate.Add(this.mBtnOriginal.onClick, new EventDelegate.Callback(this.OnClickOriginal));
		this.mLblOriginal = UnityHelper.GetLabel(this.mBtnOriginal, "Label");
		this.mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
		UIEventListener.Get(UnityHelper.GetSprite(base.transform, "FamilyPublicInfo/Icon").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickToEditPublicInfo);
		this.mLblInfos = this.mGoFamilyInfo.GetComponentsInChildren<UILabel>();
		for (int j = 0; j < this.mLblInfos.Length; j++)
		{
			// Only even indices get a caption key numbered j+1; j=0 gives "family_info_name_1" and
			// j=2 gives "family_info_name_3".
			if (j % 2 == 0)
			{
				this.mLblInfos[j].text = XmlModel.GetLanguage("family_info_name_" + (j + 1));
			}
		}
		this.mLblJoinLevel = UnityHelper.GetLabel(this.mGoFamilySetInfo, "JoinLevel");
		this.mLblJoinSet = UnityHelper.GetLabel(this.mGoFamilySetInfo, "JoinSet");
		this.mLblChestLevel = UnityHelper.GetLabel(this.mGoFamilySetInfo, "ChestLevel");
		this.mLblPublicInfo = UnityHelper.GetLabel(this.mGoFamilySetInfo, "PublicInfo");
		this.mLblMainPublicInfo = UnityHelper.GetLabel(base.transform, "FamilyPublicInfo/ScrollView/Label");
		UIEventListener.Get(this.mLblMainPublicInfo.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickPublicInfo);
		EventDelegate.Add(this.mBtnClose.onClick, new EventDelegate.Callback(this.OnClickClose));
		EventDelegate.Add(this.mBtnJoin.onClick, new EventDelegate.Callback(this.OnClicJoin));
		// The notice editor's events go through Handler, which closes it or forwards the new
		// notice.
		this.mFamilyInNoticeSetController = UnityHelper.Get<FamilyInNoticeSetController>(base.transform, "FamilyOutNoticeSetView");
		this.mFamilyInNoticeSetController.Handler = new TypeEventHandler(this.Handler);
		base.Start();
	}

	private void OnClickPublicInfo(GameObject go)
	{
		// Clicking the notice text runs the same owner check as the edit icon.
		this.OnClickToEditPublicInfo(null);
	}

	private void GetFamilyPowerOrderSucceed(object data)
	{
		PresultFamilyPowerListValue resultData = data as PresultFamilyPowerListValue;
		// The model reports one event for both power requests, so the flag set by Button2 or
		// Button3 decides which popup opens; the member list is opened with mode 4.
		if (!this.mIsCheckPower)
		{
			FamilyMemberListPopup.Show(4, null, resultData, null);
		}
		else
		{
			FamilyPowerRankPopup.Show(resultData, null, null);
		}
		// This popup only hides itself; the power rank popup makes it visible again when it
		// closes.
		base.gameObject.SetActive(false);
	}

	private void OnGetOpenFamilyBoardSucceed(object data)
	{
		global::PresultOpenFamilyBoardValue presultOpenFamilyBoardValue = data as global::PresultOpenFamilyBoardValue;
		// The first page opens the diplomatic message popup, and its board events come back
		// through Handler.
		FamilyDiplomaticMessagePopup.Show(presultOpenFamilyBoardValue.listvo, new TypeEventHandler(this.Handler), null);
	}

	private void OnOpenNextPageFamilyBoardSucceed(object data)
	{
		global::PresultOpenFamilyBoardValue presultOpenFamilyBoardValue = data as global::PresultOpenFamilyBoardValue;
		// Later pages are appended to the popup that is already open.
		FamilyDiplomaticMessagePopup.AddNextPageMsg(presultOpenFamilyBoardValue.listvo);
	}

	private void OnGetWriteFamilyBoardSucceed(object data)
	{
		string message = data.ToString();
		// The success event carries only the message text, so the new board entry is filled in
		// from the current user; pnam stays empty when family_id is not positive.
		AllFamilyBoardValue boardMsg = new AllFamilyBoardValue
		{
			msg = message,
			huid = GlobalModel.GetUser().huid,
			family_id = GlobalModel.GetUser().family_id,
			name = GlobalModel.GetUser().family_name,
			pnam = ((GlobalModel.GetUser().family_id > 0) ? GlobalModel.GetUser().pname : string.Empty),
			nickname = GlobalModel.GetUser().nickname,
			family_place = GlobalModel.GetUser().family_place
		};
		FamilyDiplomaticMessagePopup.AddMsg(boardMsg);
	}

	private void OnGetFamilyOpenMessageSucceed(object data)
	{
		AllFamilyOpenMessageValue allFamilyOpenMessageValue = data as AllFamilyOpenMessageValue;
		this.mData = allFamilyOpenMessageValue;
		this.CommitData();
	}

	private void MessageTranslateSucceed(object data)
	{
		// Translations that arrive while the diplomatic message popup is open leave this notice
		// unchanged.
		if (FamilyDiplomaticMessagePopup.IsActive)
		{
			return;
		}
		// The button label changes so that the next click in OnClickOriginal restores the original
		// text.
		this.mLblOriginal.text = XmlModel.GetLanguage("family_yuanwen");
		string translation = data.ToString();
		// '#' turns back into newlines, reversing the encoding applied before the request.
		this.mLblMainPublicInfo.text = translation.Replace("#", "\n");
	}

	private void Handler(string name, object data)
	{
		// Handles events from the notice editor and from the diplomatic message popup.
		if (name == "CloseChangeFamilyInNotice")
		{
			this.mFamilyInNoticeSetController.gameObject.SetActive(false);
		}
		else if (name == "ConfirmChangeFamilyOutNotice")
		{
			string notice = (string)data;
			if (this.mHandler != null)
			{
				// The new notice is only forwarded; the label changes when the owner calls
				// UpdateMessage.
				this.mHandler("ChangeFamilyOutNotice", notice);
			}
			this.mFamilyInNoticeSetController.gameObject.SetActive(false);
		}
		else if (name == "WriteFamilyBoard")
		{
			string message = data.ToString();
			this.mModel.DoWriteFamilyBoard(this.mData.id, message, 1);
		}
		else if (name == "LoadFamilyBoard")
		{
			// Asks for the page after the model's current one; after page 1, this requests page 2.
			int page = this.mModel.NowMessagePage + 1;
			// The board type is 1 when viewing the user's own family and 0 for any other family.
			int familyHallLeaveBoardType = (this.mData.id != GlobalModel.GetUser().family_id) ? 0 : 1;
			this.mModel.DoGetFamilyBoard(this.mData.id, page, familyHallLeaveBoardType, 1);
		}
		else if (name == "LeaveFamilyBoard")
		{
			// Resets the counter so that after the board closes, the next load again starts from
			// page 2.
			this.mModel.NowMessagePage = 1;
		}
	}

	protected override void CommitData()
	{
		if (this.mData == null)
		{
			// The early return leaves the join button's visibility unchanged until the data
			// arrives and CommitData runs again.
			this.mModel.DoGetFamilyOpenMessage(this.mFamilyId);
			return;
		}
		if (this.mData != null && this.mData is AllFamilyOpenMessageValue)
		{
			this.mLblJoinLevel.text = string.Format(XmlModel.GetLanguage("family_dengjishezhi"), this.mData.check_lv);
			// is_check is appended to the key, so 2 gives "family_set2", the same keys
			// FamilySetPopup uses.
			this.mLblJoinSet.text = XmlModel.GetLanguage("family_set" + this.mData.is_check);
			this.mLblChestLevel.text = string.Format(XmlModel.GetLanguage("family_baoxiangdengji"), this.mData.gift_lv);
			this.mLblPublicInfo.text = this.mData.desc;
			this.mLblMainPublicInfo.text = this.mData.out_desc;
			// A non-empty pname is shown in brackets before the name; pname "AB" and name "Wolves"
			// give "[AB]Wolves".
			if (this.mData.pname == string.Empty)
			{
				this.mLblInfos[1].text = this.mData.name;
			}
			else
			{
				this.mLblInfos[1].text = "[" + this.mData.pname + "]" + this.mData.name;
			}
			// For example 12 members out of 30 shows "12/30".
			this.mLblInfos[3].text = this.mData.cur_player + "/" + this.mData.max_player;
			this.mLblInfos[5].text = this.mData.owner_name;
			this.mLblInfos[7].text = this.mData.battle_num.ToString("N0");
			// is_check 1, 2 and 3 each choose a sprite and label for the button, and 3 also
			// disables it; any other value leaves the button as it was.
			if (this.mData.is_check == 1)
			{
				this.mBtnJoin.normalSprite = "btn_green_45";
				this.mLblJoin.text = XmlModel.GetLanguage("family_lijijiaru");
			}
			else if (this.mData.is_check == 2)
			{
				this.mBtnJoin.normalSprite = "btn_orange_45";
				this.mLblJoin.text = XmlModel.GetLanguage("family_lijishenqing");
			}
			else if (this.mData.is_check == 3)
			{
				this.mBtnJoin.normalSprite = "btn_orange_45";
				this.mBtnJoin.isEnabled = false;
				this.mLblJoin.text = XmlModel.GetLanguage("family_wufajiaru");
			}
			// The first three comma-separated parts of huid pick the three icon layers, so "4,7,2"
			// gives "1_4", "2_7" and "3_2"; the string needs at least three parts.
			string[] icons = this.mData.huid.Split(new char[]
			{
				','
			});
			this.mSprIcon1.spriteName = "1_" + icons[0];
			this.mSprIcon2.spriteName = "2_" + icons[1];
			this.mSprIcon3.spriteName = "3_" + icons[2];
			// A lang_type of 0 falls back to language row 1.
			XmlGuildSetLan xmlGuildSetLan = XmlModel.Get<XmlGuildSetLan>((this.mData.lang_type != 0) ? this.mData.lang_type : 1);
			this.mLblLan.text = XmlModel.GetLanguage("family_zhuyaoyuyan") + " : [00ff00]" + xmlGuildSetLan.lan;
		}
		this.mBtnJoin.gameObject.SetActive(this.mOpenType == 1);
	}

	private void OnClickToEditPublicInfo(GameObject go = null)
	{
		// owner_id is a string parsed as an int, and int.Parse throws if it is not numeric; only
		// the owner gets the editor.
		if (int.Parse(this.mData.owner_id) == GlobalModel.GetUser().id)
		{
			this.mFamilyInNoticeSetController.SetDefaultText(this.mData.out_desc);
			this.mFamilyInNoticeSetController.gameObject.SetActive(true);
		}
	}

	private void OnClickOriginal()
	{
		if (this.mLblMainPublicInfo.text == string.Empty)
		{
			LabelAlert.Show(XmlModel.GetLanguage("family_meiyoufanyi"), null, 1.5f, 888);
			return;
		}
		// The toggle state is read from the button's label text: when it shows the "family_fanyi"
		// string a translation is requested, otherwise the original notice is restored.
		if (this.mLblOriginal.text == XmlModel.GetLanguage("family_fanyi"))
		{
			// Newlines are sent as '#'; MessageTranslateSucceed turns them back.
			this.mChatModel.DoMessageTranslate(this.mLblMainPublicInfo.text.Replace("\n", "#"));
		}
		else
		{
			this.mLblOriginal.text = XmlModel.GetLanguage("family_fanyi");
			this.mLblMainPublicInfo.text = this.mData.out_desc;
		}
	}

	private void OnClicJoin()
	{
		// The family id goes to the handler and the popup closes only when a handler is set;
		// without one the click does nothing.
		if (this.mHandler != null)
		{
			this.mHandler("JoinFamily", this.mData.id);
			this.OnClickClose();
		}
	}

	private void OnClickClose()
	{
		if (this.mModel != null)
		{
			this.mModel.RemoveObserver("GET_FAMILY_OPEN_MESSAGE_SUCCEED", new NotificationObserver(this.OnGetFamilyOpenMessageSucceed));
			this.mModel.RemoveObserver("GET_OPEN_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnGetOpenFamilyBoardSucceed));
			this.mModel.RemoveObserver("GET_OPEN_NEXT_PAGE_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnOpenNextPageFamilyBoardSucceed));
			this.mModel.RemoveObserver("GET_WARIT_FAMILY_BOARD_SUCCEED", new NotificationObserver(this.OnGetWriteFamilyBoardSucceed));
			this.mModel.RemoveObserver("GET_FAMILY_POWER_ORDER_SUCCEED", new NotificationObserver(this.GetFamilyPowerOrderSucceed));
		}
		if (this.mChatModel != null)
		{
			this.mChatModel.RemoveObserver("MessageTranslateSucceed", new NotificationObserver(this.MessageTranslateSucceed));
		}
		if (this.mHandler != null)
		{
			this.mHandler("ClosePopup", null);
		}
		// The handler is cleared only after it has received "ClosePopup".
		this.mHandler = null;
		FamilyPublicInformationPopup.mInstance = null;
		PopupManager.RemovePopup(base.gameObject, true);
		// These reverse the hiding done in Show.
		FamilyPowerRankPopup.SetActive(true);
		FamilyMemberListPopup.SetActive(true);
	}

	/// <summary>
	/// familyId matters only when data is null, because CommitData then fetches the data by that
	/// id.
	/// </summary>
	public static void Show(AllFamilyOpenMessageValue data, TypeEventHandler handler, int openType, int familyId = 0, Transform parent = null)
	{
		if (FamilyPublicInformationPopup.mInstance == null)
		{
			GameObject prefab = AssetManager.LoadAtModule("FamilyPublicInformationPopup", "Family");
			GameObject go = UnityEngine.Object.Instantiate<GameObject>(prefab);
			PopupManager.AddPopup(go, true, true, parent);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			FamilyPublicInformationPopup.mInstance = go.GetComponent<FamilyPublicInformationPopup>();
		}
		FamilyPublicInformationPopup.mInstance.mData = data;
		FamilyPublicInformationPopup.mInstance.mHandler = handler;
		FamilyPublicInformationPopup.mInstance.mOpenType = openType;
		FamilyPublicInformationPopup.mInstance.mFamilyId = familyId;
		// The data is committed before the popup becomes visible; the power rank and member list
		// popups are then hidden until this one closes.
		FamilyPublicInformationPopup.mInstance.InvalidNow();
		FamilyPublicInformationPopup.mInstance.gameObject.SetActive(true);
		FamilyPowerRankPopup.SetActive(false);
		FamilyMemberListPopup.SetActive(false);
	}

	public static void UpdateMessage(string message)
	{
		if (FamilyPublicInformationPopup.mInstance != null)
		{
			// Updating both the stored data and the label lets the original toggle restore the new
			// text; mData must be set.
			FamilyPublicInformationPopup.mInstance.mData.out_desc = message;
			FamilyPublicInformationPopup.mInstance.mLblMainPublicInfo.text = message;
		}
	}

	public void OnClickControl(GameObject go)
	{
		AudioManager.PlayButtonSound();
		if (go.name == "Button1")
		{
			int familyId = this.mData.id;
			int familyHallLeaveBoardType = (familyId != GlobalModel.GetUser().family_id) ? 0 : 1;
			// Button1 requests page 1 of the board, with type 1 for the user's own family and 0
			// otherwise.
			this.mModel.DoGetFamilyBoard(familyId, 1, familyHallLeaveBoardType, 1);
		}
		else if (go.name == "Button2")
		{
			int familyId = this.mData.id;
			int isSelf = (familyId != GlobalModel.GetUser().family_id) ? 0 : 1;
			this.mIsCheckPower = false;
			this.mModel.DoGetFamilyPowerOrder(familyId, isSelf);
		}
		else if (go.name == "Button3")
		{
			int familyId = this.mData.id;
			int isSelf = (familyId != GlobalModel.GetUser().family_id) ? 0 : 1;
			this.mIsCheckPower = true;
			this.mModel.DoGetFamilyPowerOrder(familyId, isSelf);
		}
		else if (go.name == "Button4")
		{
			MailModel model = ModelManager.GetModel<MailModel>();
			// The static MailModel fields are set before OpenView, which opens mail addressed to
			// the owner's name.
			MailModel.isMap = 1;
			MailModel.userID = this.mData.owner_id.ToString();
			MailModel.openType = 1;
			model.OpenView(true, this.mData.owner_name);
			// This popup is hidden rather than closed, so its observers stay registered.
			base.gameObject.SetActive(false);
		}
	}

	public static void SetActive(bool active)
	{
		if (FamilyPublicInformationPopup.mInstance != null)
		{
			FamilyPublicInformationPopup.mInstance.gameObject.SetActive(active);
		}
	}

	public static bool IsActive
	{
		get
		{
			// True while the instance exists, even when it is hidden.
			return !(FamilyPublicInformationPopup.mInstance == null);
		}
		set
		{
			// Setting false fully closes the popup through OnClickClose; setting true does
			// nothing.
			if (!value && FamilyPublicInformationPopup.mInstance != null)
			{
				FamilyPublicInformationPopup.mInstance.OnClickClose();
			}
		}
	}
}
