/*
 * Shows either who invited the player or a form for entering an invitation code, depending on the
 * invitation data FriendModel reports. Start hooks two notifications and asks FriendModel for the
 * data. Both notifications lead to DisplayEnterCodeView, which picks the panel from
 * be_invite_level and fills its labels. OnReturnCode sends a typed code; on success a reward tip
 * is shown and the view is redrawn from the new data, switching to the invited panel when a level
 * is set.
 */
using UnityEngine;
using System.Collections;


public class EnterCodeViewController : Controller {

	private FriendModel mModel;

	private GameObject mInvidedView;
	private UILabel mlbCharacter;
	private UILabel mlbLevel;
	
	private GameObject mEnterView;

	private string mNickName;

	protected override void Start() {
		mInvidedView = UnityHelper.GetObject(transform, "InvidedView");
		mEnterView = UnityHelper.GetObject(transform, "EnterView");

		mModel = ModelManager.GetModel<FriendModel>();
		mModel.AddObserver("Open_invide_view", DisplayEnterCodeView);
		mModel.AddObserver("Enter_code_success", EnterCodeSuccess);
		mModel.RequestOpenInvideView(false);
		base.Start();
	}

	protected override void OnDestroy() {
		if (mModel != null) {
			mModel.RemoveObserver("Open_invide_view", DisplayEnterCodeView);
			mModel.RemoveObserver("Enter_code_success", EnterCodeSuccess);
		}
	}

	private void EnterCodeSuccess (object obj){
		LabelAlert.Show(XmlModel.GetLanguage("invide_rewardtip"));
		DisplayEnterCodeView(obj);
	}

	private void DisplayEnterCodeView(object obj) {
		InvivationValue value = obj as InvivationValue;
		// A nonzero be_invite_level selects the invited panel; 0 shows the code entry form with
		// its reward list.
		if (value.be_invate_info.be_invite_level != 0){
			mInvidedView.SetActive(true);
			mEnterView.SetActive(false);
			// SetInvidedView resets both labels to their localized prefix before the name and
			// level are appended, so a second call does not stack earlier values.
			SetInvidedView();
			mNickName = value.be_invate_info.be_invite_name;
			mlbCharacter.text += mNickName;
			mlbLevel.text += value.be_invate_info.be_invite_level;
		}else{
			mInvidedView.SetActive(false);
			mEnterView.SetActive(true);
			SetEnterView();
		}
	}

	private void SetInvidedView(){
		UILabel title = UnityHelper.GetLabel(transform, "InvidedView/background/lbTitle");
		title.text = XmlModel.GetLanguage("invide_beinvided");

		UILabel lbInvideInfo = UnityHelper.GetLabel(transform, "InvidedView/background/lbInvideInfo");
		lbInvideInfo.text = XmlModel.GetLanguage("invide_invideinfo");

		mlbCharacter = UnityHelper.GetLabel(transform, "InvidedView/background/lbCharacter");
		mlbCharacter.text = XmlModel.GetLanguage("invide_character");

		mlbLevel = UnityHelper.GetLabel(transform, "InvidedView/background/lbLevel");
		mlbLevel.text = XmlModel.GetLanguage("invide_level");

		UILabel sendBtn = UnityHelper.GetLabel(transform, "InvidedView/background/btnSendEmail/lbSendBtn");
		sendBtn.text = XmlModel.GetLanguage("invide_sendEmail");
	}

	private void SetEnterView(){
		UILabel enterTip = UnityHelper.GetLabel(transform, "EnterView/background/lbEnterTip");
		enterTip.text =XmlModel.GetLanguage("invide_entertip");

		UILabel rewardTip = UnityHelper.GetLabel(transform, "EnterView/background/lbRewardTip");
		rewardTip.text = XmlModel.GetLanguage("invide_entergettip");

		UILabel confirmBtn = UnityHelper.GetLabel(transform, "EnterView/background/btnConfirm/lbConfirm");
		confirmBtn.text = XmlModel.GetLanguage("com_confirm");

		SetReward();
	}

	private void SetReward(){
		ArrayList invideRewardList = XmlModel.GetAll("XmlInvideReward");

		UIListContent mRewardList = UnityHelper.Get<UIListContent>(transform, "EnterView/background/rewardBackground/rewardView/listcontent");
		mRewardList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");
		mRewardList.eventHandler = ShowItemDesc;
		
		// Only the first XmlInvideReward entry is used. Its reward string is split on '|' into one
		// list item per reward, e.g. "1,101,5|2,0,100" gives two items.
		foreach(XmlInvideReward reward in invideRewardList){
			ListCollection collection = new ListCollection();
			string[] items = reward.reward.Split('|');
			foreach(string strItem in items){
				collection.Add(strItem);
			}
			mRewardList.DataProvider = collection;
			mRewardList.InvalidAnimateNow(1);
			break;
		}
	}

	private void ShowItemDesc(string type, object data) {
		AudioManager.PlayButtonSound();
		// Each item reads "a,b,c": "1,101,5" gives bid 1, id 101, ctype "1" and num 5. Fewer than
		// three parts, or a part that is not a number, throws.
		string[] subStrings = (data as string).Split(',');
		CommonRewardValue common = new CommonRewardValue();
		common.bid = int.Parse(subStrings[0]);
		common.id = int.Parse(subStrings[1]);
		common.ctype = subStrings[0];
		common.num = int.Parse(subStrings[2]);

		ItemDescPopup.Show(common, null, 1);
	}
	
	public void OnReturnCode(string code) {
		AudioManager.PlayButtonSound();
		mModel.RequestOpenEnterView(code);
	}

	public void OnSendEMail() {
		// mNickName is set only when the invited panel was shown; otherwise null is passed.
		MailModel mModel = ModelManager.GetModel<MailModel>();
		mModel.OpenView(true, mNickName);
	}

}
