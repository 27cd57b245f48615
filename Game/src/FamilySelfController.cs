/*
 * Runs the player's own family screen: it fills in the header, badge and sorted member list when
 * the family model sends "getSelfFamily", and it routes every button and popup result back to the
 * family model as a request. Start resolves the UI nodes, subscribes to the family and global
 * models, wires the buttons and then asks for the member list. OnDestroy removes the same
 * subscriptions. A slide-in button group holds the management actions, and its red dots follow the
 * global model's isShowRed flag. The player's family_place decides which controls are shown or
 * greyed out each time the data arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares the "Family" module's FamilyModel with the other family screens and reacts to its
/// notifications rather than polling.
/// </summary>
public class FamilySelfController : Script {

	private FamilyModel mModel;

	private GlobalModel mGlobalModel;

	private UIListContent mListMember;

	private UILabel mLblFamilyName;

	private UILabel mLblFamilyMemberNum;

	private UILabel mLblFamilyLeader;

	private UILabel mLblName;

	private UILabel mLblMemberNum;

	private UILabel mLblLeader;

	private UILabel mLblLevel;

	private UILabel mLblManage;

	private UILabel mLblChangeIcon;

	private UILabel mLblAdd;

	private UISprite mSpricon1;

	private UISprite mSpricon2;

	private UISprite mSpricon3;

	private UISprite mSprRed1;

	private UISprite mSprRed2;

	private UIButton mBtnManage;

	private UIButton mBtnChangeIcon;

	private UIButton mBtnHistory;

	private UIButton mBtnAdd;

	private UILabel mLblDesc;

	private GameObject mGoButtonGroup;

	private GameObject mGoButtonAnimate;

	private UIButton mBtnApplyList;

	private UIButton mBtnChangeDesc;

	private UIButton mBtnSet;

	private UIButton mBtnMail;

	private UIButton mBtnDissolve;

	private UILabel mLblApplyList;

	private UILabel mLblChangeDesc;

	private UILabel mLblSet;

	private UILabel mLblMail;

	private UILabel mLblDissolve;

	/// <summary>
	/// Subscriptions are made before RequestGetAllMember is sent, so a notification raised by that
	/// request already finds OnSetData registered.
	/// </summary>
	protected override void Start() {
		base.Start();
		this.mModel = ModelManager.GetModel<FamilyModel>();
		this.mModel.AddObserver("getSelfFamily", new NotificationObserver(this.OnSetData));
		this.mModel.AddObserver("getAllApply", new NotificationObserver(this.OnOpenApplyWin));
		this.mModel.AddObserver("getAllHistory", new NotificationObserver(this.OnOpenHistory));
		this.mGlobalModel = ModelManager.GetModel<GlobalModel>();
		this.mGlobalModel.AddObserver("changeRed", new NotificationObserver(this.OnChangeRed));
		this.mGoButtonGroup = UnityHelper.GetObject(base.transform, "BtnGroup");
		// The management group starts hidden, and clicking its background object (not only a
		// button) closes it through OnCloseBtnGroup.
		this.mGoButtonGroup.SetActive(false);
		UIEventListener buttonGroupListener = UIEventListener.Get(this.mGoButtonGroup);
		buttonGroupListener.onClick = new UIEventListener.VoidDelegate(this.OnCloseBtnGroup);
		this.mGoButtonAnimate = UnityHelper.GetObject(base.transform, "BtnGroup/ScrollView/Btn");
		// y = 330 is the off-screen start of the slide-in; OnClickManage tweens from here to y =
		// 23, and OnCloseBtnGroup resets it.
		this.mGoButtonAnimate.transform.localPosition = new Vector3(0f, 330f);
		this.mListMember = UnityHelper.Get<UIListContent>(base.transform, "ListMember/List");
		// Each row renders a FamilyMemberInfoData, and row events ("clickMember", "clickOut") come
		// back through OnClickMember.
		this.mListMember.DataProvider = new ListCollection();
		this.mListMember.ItemRenderer = AssetManager.LoadAtModule("FamilyMemberItemRenderer", "Family");
		this.mListMember.eventHandler = new TypeEventHandler(this.OnClickMember);
		this.mLblFamilyName = UnityHelper.GetLabel(base.transform, "Top/Left/FamilyName");
		this.mLblFamilyMemberNum = UnityHelper.GetLabel(base.transform, "Top/Left/FamilyMemberNum");
		this.mLblFamilyLeader = UnityHelper.GetLabel(base.transform, "Top/Left/FamilyLeader");
		this.mLblName = UnityHelper.GetLabel(base.transform, "Top/Left/Name");
		this.mLblMemberNum = UnityHelper.GetLabel(base.transform, "Top/Left/MemberNum");
		this.mLblLeader = UnityHelper.GetLabel(base.transform, "Top/Left/Leader");
		this.mLblLevel = UnityHelper.GetLabel(base.transform, "Top/Left/Level");
		this.mLblDesc = UnityHelper.GetLabel(base.transform, "Top/Desc/Label");
		this.mLblManage = UnityHelper.GetLabel(base.transform, "Btn_manage/Label");
		this.mLblChangeIcon = UnityHelper.GetLabel(base.transform, "Btn_changeIcon/Label");
		this.mLblAdd = UnityHelper.GetLabel(base.transform, "Btn_add/Label");
		this.mLblApplyList = UnityHelper.GetLabel(base.transform, "BtnGroup/ScrollView/Btn/Btn_applyList/Label");
		this.mLblChangeDesc = UnityHelper.GetLabel(base.transform, "BtnGroup/ScrollView/Btn/Btn_changeDesc/Label");
		this.mLblSet = UnityHelper.GetLabel(base.transform, "BtnGroup/ScrollView/Btn/Btn_set/Label");
		this.mLblMail = UnityHelper.GetLabel(base.transform, "BtnGroup/ScrollView/Btn/Btn_mail/Label");
		this.mLblDissolve = UnityHelper.GetLabel(base.transform, "BtnGroup/ScrollView/Btn/Btn_dissolve/Label");
		this.mLblFamilyName.text = XmlModel.GetLanguage("family_familyName");
		this.mLblFamilyMemberNum.text = XmlModel.GetLanguage("family_familyMemberNum");
		this.mLblFamilyLeader.text = XmlModel.GetLanguage("family_familyLeader");
		this.mLblManage.text = XmlModel.GetLanguage("family_manage");
		this.mLblChangeIcon.text = XmlModel.GetLanguage("family_change_icon");
		this.mLblAdd.text = XmlModel.GetLanguage("family_add_member");
		this.mLblApplyList.text = XmlModel.GetLanguage("family_applyList");
		this.mLblChangeDesc.text = XmlModel.GetLanguage("family_changeDesc");
		this.mLblSet.text = XmlModel.GetLanguage("family_setion");
		this.mLblMail.text = XmlModel.GetLanguage("family_mail");
		this.mLblDissolve.text = XmlModel.GetLanguage("family_dissolve");
		this.mSpricon1 = UnityHelper.GetSprite(base.transform, "Top/Icon/icon1");
		this.mSpricon2 = UnityHelper.GetSprite(base.transform, "Top/Icon/icon2");
		this.mSpricon3 = UnityHelper.GetSprite(base.transform, "Top/Icon/icon3");
		this.mSprRed1 = UnityHelper.GetSprite(base.transform, "Btn_manage/Red");
		this.mSprRed2 = UnityHelper.GetSprite(base.transform, "BtnGroup/ScrollView/Btn/Btn_applyList/Red");
		this.mBtnManage = UnityHelper.GetButton(base.transform, "Btn_manage");
		this.mBtnChangeIcon = UnityHelper.GetButton(base.transform, "Btn_changeIcon");
		this.mBtnHistory = UnityHelper.GetButton(base.transform, "Btn_history");
		this.mBtnAdd = UnityHelper.GetButton(base.transform, "Btn_add");
		this.mBtnApplyList = UnityHelper.GetButton(base.transform, "BtnGroup/ScrollView/Btn/Btn_applyList");
		this.mBtnChangeDesc = UnityHelper.GetButton(base.transform, "BtnGroup/ScrollView/Btn/Btn_changeDesc");
		this.mBtnSet = UnityHelper.GetButton(base.transform, "BtnGroup/ScrollView/Btn/Btn_set");
		this.mBtnMail = UnityHelper.GetButton(base.transform, "BtnGroup/ScrollView/Btn/Btn_mail");
		this.mBtnDissolve = UnityHelper.GetButton(base.transform, "BtnGroup/ScrollView/Btn/Btn_dissolve");
		EventDelegate.Add(this.mBtnManage.onClick, new EventDelegate.Callback(this.OnClickManage));
		EventDelegate.Add(this.mBtnChangeIcon.onClick, new EventDelegate.Callback(this.OnClickChangeIcon));
		EventDelegate.Add(this.mBtnHistory.onClick, new EventDelegate.Callback(this.OnClickHistory));
		EventDelegate.Add(this.mBtnAdd.onClick, new EventDelegate.Callback(this.OnClickAdd));
		EventDelegate.Add(this.mBtnApplyList.onClick, new EventDelegate.Callback(this.OnClickApplyList));
		EventDelegate.Add(this.mBtnChangeDesc.onClick, new EventDelegate.Callback(this.OnClickChangeDesc));
		EventDelegate.Add(this.mBtnSet.onClick, new EventDelegate.Callback(this.OnClickSet));
		EventDelegate.Add(this.mBtnMail.onClick, new EventDelegate.Callback(this.OnClickMail));
		EventDelegate.Add(this.mBtnDissolve.onClick, new EventDelegate.Callback(this.OnClickDissolve));
		this.mModel.RequestGetAllMember();
		ConnectAlert.Show(false, 1f);
		// The red dots take their first state from the global flag; afterwards OnChangeRed turns
		// them on and OnOpenApplyWin turns them off.
		if (this.mGlobalModel.isShowRed) {
			this.mSprRed1.gameObject.SetActive(true);
			this.mSprRed2.gameObject.SetActive(true);
		}
		else {
			this.mSprRed1.gameObject.SetActive(false);
			this.mSprRed2.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The null checks cover a destroy that happens before Start has assigned the models.
	/// </summary>
	protected void OnDestroy() {
		if (this.mModel != null) {
			this.mModel.RemoveObserver("getSelfFamily", new NotificationObserver(this.OnSetData));
			this.mModel.RemoveObserver("getAllApply", new NotificationObserver(this.OnOpenApplyWin));
			this.mModel.RemoveObserver("getAllHistory", new NotificationObserver(this.OnOpenHistory));
		}
		if (this.mGlobalModel != null) {
			this.mGlobalModel.RemoveObserver("changeRed", new NotificationObserver(this.OnChangeRed));
		}
	}

	/// <summary>
	/// Rebuilds the whole screen from one FamilyListValue: header labels, badge, description, and a
	/// member list that is cleared, sorted, ranked and re-added. It then sets the controls for the
	/// player's family_place. The data is cast with "as" and used without a check, so it must be a
	/// FamilyListValue.
	/// </summary>
	private void OnSetData(object data) {
		FamilyListValue familyListValue = data as FamilyListValue;
		this.mLblName.text = familyListValue.familyVO.Name;
		// Shows current over maximum members, e.g. Cur_player 18 and Max_player 20 give "18/20".
		this.mLblMemberNum.text = familyListValue.familyVO.Cur_player.ToString() + "/" + familyListValue.familyVO.Max_player.ToString();
		this.mLblLeader.text = familyListValue.familyVO.Owner_name;
		this.mLblLevel.text = "Lv." + familyListValue.familyVO.Level;
		this.CreateIcon(familyListValue.familyVO.Huid);
		this.mLblDesc.text = familyListValue.familyVO.Inner_desc;
		this.mListMember.DataProvider.Clear();
		List<FamilyMemberInfoData> list = new List<FamilyMemberInfoData>();
		for (int i = 0; i < familyListValue.listMember.Length; i++) {
			FamilyMemberInfoData familyMemberInfoData = new FamilyMemberInfoData();
			familyMemberInfoData.value = familyListValue.listMember[i];
			list.Add(familyMemberInfoData);
		}
		// The list is sorted before ranks are assigned, so the ranks follow the comparer's order
		// rather than the server's.
		list.Sort(FamilySelfController.FamilyMemberInfoDataComparer.Instance);
		for (int j = 0; j < list.Count; j++) {
			// Ranks are 1-based: the first member after sorting gets index 1.
			list[j].index = j + 1;
			this.mListMember.DataProvider.Add(list[j]);
		}
		// isAnimate2 is a one-shot flag in the shared model: the entry animation plays once and
		// the flag is cleared so later refreshes don't replay it.
		if (this.mModel.isAnimate2) {
			this.mListMember.InvalidAnimateNow(2);
			this.mModel.isAnimate2 = false;
		}
		// family_place 3 hides both manage and change-icon. Place 2 shows manage only and greys
		// out set and dissolve, whose click handlers also return early for place 2. Any other
		// place shows both buttons and restores the orange sprites.
		if (GlobalModel.GetUser().family_place == 3) {
			this.mBtnManage.gameObject.SetActive(false);
			this.mBtnChangeIcon.gameObject.SetActive(false);
		}
		else if (GlobalModel.GetUser().family_place == 2) {
			this.mBtnManage.gameObject.SetActive(true);
			this.mBtnChangeIcon.gameObject.SetActive(false);
			this.mBtnSet.normalSprite = "btn_disable";
			this.mBtnSet.hoverSprite = "btn_disable";
			this.mBtnSet.pressedSprite = "btn_disable";
			this.mBtnDissolve.normalSprite = "btn_disable";
			this.mBtnDissolve.hoverSprite = "btn_disable";
			this.mBtnDissolve.pressedSprite = "btn_disable";
		}
		else {
			this.mBtnManage.gameObject.SetActive(true);
			this.mBtnChangeIcon.gameObject.SetActive(true);
			this.mBtnSet.normalSprite = "btn_orange_45";
			this.mBtnSet.hoverSprite = "btn_orange_45";
			this.mBtnSet.pressedSprite = "btn_orange_45";
			this.mBtnDissolve.normalSprite = "btn_orange_45";
			this.mBtnDissolve.hoverSprite = "btn_orange_45";
			this.mBtnDissolve.pressedSprite = "btn_orange_45";
		}
		// The add button needs both a place below 3 and a free slot, e.g. 18/20 shows it while
		// 20/20 hides it.
		if (this.mGlobalModel.User.family_place < 3 && familyListValue.familyVO.Max_player > familyListValue.familyVO.Cur_player) {
			this.mBtnAdd.gameObject.SetActive(true);
		}
		else {
			this.mBtnAdd.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Takes a comma-separated badge string that must have at least three parts. Each part picks
	/// one layer sprite with its layer number as a prefix, e.g. "5,2,7" gives "1_5", "2_2" and
	/// "3_7". With fewer than three parts the indexing throws IndexOutOfRangeException.
	/// </summary>
	private void CreateIcon(string str) {
		string[] array = str.Split(new char[] {
			','
		});
		this.mSpricon1.spriteName = "1_" + array[0];
		this.mSpricon2.spriteName = "2_" + array[1];
		this.mSpricon3.spriteName = "3_" + array[2];
	}

	/// <summary>
	/// Opening the apply list counts as seeing it, so the global flag and both red dots are cleared
	/// before the popup opens.
	/// </summary>
	private void OnOpenApplyWin(object data) {
		this.mGlobalModel.isShowRed = false;
		this.mSprRed1.gameObject.SetActive(false);
		this.mSprRed2.gameObject.SetActive(false);
		FamilyApplyListPopup.Show(data as FamilyApplyListValue, new TypeEventHandler(this.ApplyHandler), null);
	}

	/// <summary>
	/// Turns apply-list popup actions into model requests. The "all" variants send user id 0 with
	/// the bulk flag set. With null data the new empty ApplyListValue is kept, so only the bulk
	/// cases are meaningful then.
	/// </summary>
	private void ApplyHandler(string type, object data) {
		ApplyListValue applyListValue = new ApplyListValue();
		if (data != null) {
			applyListValue = (data as ApplyListValue);
		}
		switch (type) {
		case "oneAgree":
			this.mModel.RequestApply(applyListValue.user_id, false);
			break;
		case "allAgree":
			this.mModel.RequestApply(0, true);
			break;
		case "oneRefuse":
			this.mModel.RequestRefuse(applyListValue.user_id, false);
			break;
		case "allRefuse":
			this.mModel.RequestRefuse(0, true);
			break;
		}
	}

	/// <summary>
	/// Closing also snaps the panel back to y = 330, so the next OnClickManage slides in from the
	/// same start point.
	/// </summary>
	private void OnCloseBtnGroup(GameObject go) {
		this.mGoButtonGroup.SetActive(false);
		this.mGoButtonAnimate.transform.localPosition = new Vector3(0f, 330f);
	}

	private void OnClickManage() {
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(true);
		// The from value is set after Begin so the tween always runs 330 to 23 over 0.2 s, even if
		// the panel was stopped somewhere else.
		TweenPosition tweenPosition = TweenPosition.Begin(this.mGoButtonAnimate, 0.2f, new Vector3(0f, 23f));
		tweenPosition.from = new Vector3(0f, 330f);
	}

	private void OnClickChangeIcon() {
		AudioManager.PlayButtonSound();
		// Passes the current badge string and family level from the model's selfFamilyValue, so
		// OnSetData's data must already be present in the model.
		FamilyChangeIconPopup.Show(this.mModel.selfFamilyValue.familyVO.Huid, this.mModel.selfFamilyValue.familyVO.Level, new EventHandler(this.OnChangeIcon), null);
	}

	/// <summary>
	/// The chosen badge comes back as an object and is sent to the model as its string form.
	/// </summary>
	private void OnChangeIcon(object data) {
		string value = data.ToString();
		this.mModel.RequestFamilyBadge(value);
	}

	private void OnClickHistory() {
		AudioManager.PlayButtonSound();
		// The history popup is not opened here; it opens in OnOpenHistory when the model sends
		// "getAllHistory".
		this.mModel.RequestGetFamilyHistory();
	}

	private void OnClickAdd() {
		AudioManager.PlayButtonSound();
		ChatModel model = ModelManager.GetModel<ChatModel>();
		model.RequestShow(4, 0, 1, string.Empty, 1);
	}

	private void OnOpenHistory(object data) {
		FamilyHistoryPopup.Show(data as FamilyHistoryValue, null, null);
	}

	private void OnChangeRed(object data) {
		this.mSprRed1.gameObject.SetActive(true);
		this.mSprRed2.gameObject.SetActive(true);
	}

	/// <summary>
	/// The group is closed first, and the popup itself opens later from OnOpenApplyWin on
	/// "getAllApply".
	/// </summary>
	private void OnClickApplyList() {
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(false);
		this.mModel.RequestGetAllApply();
	}

	private void OnClickChangeDesc() {
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(false);
		FamilyCreatePopup.Show(XmlModel.GetLanguage("family_changeDescTips"), new EventHandler(this.changeInnerDesc), null, false, string.Empty);
	}

	/// <summary>
	/// Sends the popup's text (via ToString) as the new inner description; OnClickChangeDesc passes
	/// no current text to prefill.
	/// </summary>
	private void changeInnerDesc(object data) {
		string innerDesc = data.ToString();
		this.mModel.RequestUpdateInnerDesc(innerDesc);
	}

	/// <summary>
	/// The place 2 return matches the greyed sprites set in OnSetData, so the button does nothing
	/// at that place and plays no sound.
	/// </summary>
	private void OnClickSet() {
		if (GlobalModel.GetUser().family_place == 2) {
			return;
		}
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(false);
		FamilySetWinData familySetWinData = new FamilySetWinData();
		familySetWinData.is_check = this.mModel.selfFamilyValue.familyVO.Is_check;
		familySetWinData.level = this.mModel.selfFamilyValue.familyVO.Check_lv;
		familySetWinData.desc = this.mModel.selfFamilyValue.familyVO.Desc;
		// The popup is seeded from the cached family values. OnChangeSet sends back only is_check
		// and level, so desc is shown but not submitted from here.
		FamilySetPopup.Show(familySetWinData, new TypeEventHandler(this.OnChangeSet), null);
	}

	private void OnChangeSet(string type, object data) {
		FamilySetWinData familySetWinData = data as FamilySetWinData;
		this.mModel.RequestFamilySet(familySetWinData.is_check, familySetWinData.level);
	}

	/// <summary>
	/// "clickMember" opens the member popup for that row, and "clickOut" asks to confirm leaving.
	/// Any other type is ignored.
	/// </summary>
	private void OnClickMember(string type, object data) {
		if (type == "clickMember") {
			FamilyMemberPopup.Show(data as FamilyMemberInfoValue, new TypeEventHandler(this.OnOperationMember), null);
		}
		else if (type == "clickOut") {
			Alert.Show(XmlModel.GetLanguage("family_sureQuit"), XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(this.OnOutFamily), null, null, false);
		}
	}

	/// <summary>
	/// Maps member-popup actions to model requests by the member's User_id: "downMember" sends post
	/// 0 and "upElder" sends post 1. FamilyMemberPopup.Hide runs after every action, including the
	/// ones that only open a confirmation alert.
	/// </summary>
	private void OnOperationMember(string type, object data) {
		FamilyMemberInfoValue val = data as FamilyMemberInfoValue;
		switch (type) {
		case "changeLeader":
			this.mModel.RequestChangeLeader(val.User_id);
			break;
		case "downMember":
			this.mModel.RequestChangePost(0, val.User_id);
			break;
		case "upElder":
			this.mModel.RequestChangePost(1, val.User_id);
			break;
		case "kickMember":
			// The kick is only requested when the alert closes with 1; the lambda captures val so
			// the right member is kicked after the popup is hidden.
			Alert.Show(XmlModel.GetLanguage("family_sureKickMember"), XmlModel.GetLanguage("family_hint"), 3, null, delegate(int args) {
				if (args == 1) {
					this.mModel.RequestKickMember(val.User_id);
				}
			}, null, null, false);
			break;
		case "outFamily":
			Alert.Show(XmlModel.GetLanguage("family_sureQuit"), XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(this.OnOutFamily), null, null, false);
			break;
		case "tanHe":
			this.mModel.RequestTanLeader();
			break;
		}
		FamilyMemberPopup.Hide();
	}

	/// <summary>
	/// Any alert result other than 1 does nothing. The dissolve confirmation also routes here, so
	/// confirming it sends RequestGetOutFamily.
	/// </summary>
	private void OnOutFamily(int args) {
		if (args == 1) {
			this.mModel.RequestGetOutFamily();
		}
	}

	private void OnClickMail() {
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(false);
		FamilyMailPopup.Show(null, null);
	}

	private void OnClickDissolve() {
		if (GlobalModel.GetUser().family_place == 2) {
			return;
		}
		AudioManager.PlayButtonSound();
		this.mGoButtonGroup.SetActive(false);
		Alert.Show(XmlModel.GetLanguage("family_sureDisove"), XmlModel.GetLanguage("family_hint"), 3, null, new CloseEventHandler(this.OnOutFamily), null, null, false);
	}

	/// <summary>
	/// Orders members by login status, then family place ascending, then level descending. For
	/// example, status "1" sorts before status "2" (-1). Two members with status "1" and places 1
	/// and 2 put place 1 first. With equal status and place, levels 30 and 20 put the level-30
	/// member first.
	/// </summary>
	public class FamilyMemberInfoDataComparer : IComparer<FamilyMemberInfoData> {

		private static FamilySelfController.FamilyMemberInfoDataComparer mInstance;

		public int Compare(FamilyMemberInfoData valueA, FamilyMemberInfoData valueB) {
			int num;
			// Only the pair 1 against a value above 1 is ordered; any other pair (both 1, both
			// above 1, or 0 or below) falls through as a tie. int.Parse throws FormatException on
			// a non-numeric Login_status.
			if (int.Parse(valueA.value.Login_status) == 1 && int.Parse(valueB.value.Login_status) > 1) {
				num = -1;
			}
			else if (int.Parse(valueA.value.Login_status) > 1 && int.Parse(valueB.value.Login_status) == 1) {
				num = 1;
			}
			else {
				num = 0;
			}
			if (num == 0) {
				num = valueA.value.Family_place.CompareTo(valueB.value.Family_place);
				if (num == 0) {
					// The arguments are swapped on purpose so the higher level comes first.
					num = valueB.value.Level.CompareTo(valueA.value.Level);
				}
			}
			return num;
		}

		/// <summary>
		/// Lazily created shared instance; the comparer holds no state, so one instance serves
		/// every sort.
		/// </summary>
		public static FamilySelfController.FamilyMemberInfoDataComparer Instance {
			get {
				if (FamilySelfController.FamilyMemberInfoDataComparer.mInstance == null) {
					FamilySelfController.FamilyMemberInfoDataComparer.mInstance = new FamilySelfController.FamilyMemberInfoDataComparer();
				}
				return FamilySelfController.FamilyMemberInfoDataComparer.mInstance;
			}
		}

		static FamilyMemberInfoDataComparer() {
		}
	}
}
