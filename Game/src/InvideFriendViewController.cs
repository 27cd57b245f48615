/*
 * Shows the player's own invitation code and the rewards earned for invited friends, and lets the
 * player copy the code, open a web page or claim a reward. Start asks FriendModel for the data.
 * DisplayInvideView fills the code label and builds reward rows, whose claim button comes back
 * through OnGetReward. The claim notification then marks the claimed row.
 */
using UnityEngine;
using System.Collections;

public class InvideFriendViewController : Controller {
	private FriendModel mModel;
	
	private UILabel mInvideCode;
	private TextEditor mCopyCode;
	private UIListContent mRewardList;
	private ArrayList mXmlInvideNum;

	protected override void Start() {
		UILabel lbInvideTip = UnityHelper.GetLabel(transform, "InvideCode/InvideCodeTip");
		lbInvideTip.text = XmlModel.GetLanguage("invide_invidecode");
		mInvideCode = UnityHelper.GetLabel(transform, "InvideCode");

		UILabel btnCopy = UnityHelper.GetLabel(transform, "btnCopy/lbCopy");
		btnCopy.text = XmlModel.GetLanguage("invide_copy");

		UILabel btnInvideFB = UnityHelper.GetLabel(transform, "btnInvideFB/lbInvideFB");
		btnInvideFB.text = XmlModel.GetLanguage("invide_invidefb");

		UILabel lbRewardTip = UnityHelper.GetLabel(transform, "background/lbRewardTip");
		lbRewardTip.text = XmlModel.GetLanguage("invide_invidetip");
		mRewardList = UnityHelper.Get<UIListContent>(transform, "rewardView/listContent");
		mRewardList.ItemRenderer = AssetManager.LoadAtModule ("InvideRewardItemRender","Setting/Item");
		mRewardList.eventHandler = OnGetReward;

		mModel = ModelManager.GetModel<FriendModel>();
		mModel.AddObserver("Open_invide_view", DisplayInvideView);
		mModel.AddObserver("Get_invide_reward", GetInvideRewardCallBack);
		mModel.RequestOpenInvideView(true);
		base.Start();
	}
	protected override void OnDestroy() {
		base.OnDestroy();
		RemoveModelObserver();
	}
	
	public void RemoveModelObserver() {
		if (mModel != null) {
			mModel.RemoveObserver("Open_invide_view", DisplayInvideView);
			mModel.RemoveObserver("Get_invide_reward", GetInvideRewardCallBack);
		}	
	}
	private void DisplayInvideView(object obj) {
		InvivationValue value = obj as InvivationValue;
		mInvideCode.text = value.code_key;
		InvideRewardValue.cur = value.cur;
		SetRewardView(value.reward);
	}

	private void SetRewardView(InvationRewardValue[] taskValue) {
		mXmlInvideNum = XmlModel.GetAll("XmlInvideNum");
		ListCollection mCollection = new ListCollection();
		// Each server reward is paired with the first XmlInvideNum whose need_gold equals its num;
		// a reward with no match gets no row.
		foreach (InvationRewardValue reward in taskValue) {
			foreach (XmlInvideNum invideNum in mXmlInvideNum) {
				if (invideNum.need_gold == reward.num) {
					InvideRewardValue value = new InvideRewardValue(invideNum);
					value.state = reward.stat;
					mCollection.Add(value);
					break;
				}
			}
		}

		mRewardList.DataProvider = mCollection;
	}

	private void GetInvideRewardCallBack(object obj) {
		foreach(InvideRewardValue value in mRewardList.DataProvider){
			// The claimed row is found through the static NEED_GOLD_NUM on
			// UIInvideRewardItemRender, not through the notification data. Its state becomes 2 and
			// the row is redrawn.
			if (value.xml.need_gold == UIInvideRewardItemRender.NEED_GOLD_NUM){
				value.state = 2;
				mRewardList.DataProvider.UpdateItem(value);
				break;
			}
		}
	}

	public void OnCopy(){
		AudioManager.PlayButtonSound();
		mCopyCode = new TextEditor();
		mCopyCode.text = mInvideCode.text;
		// The TextEditor is filled with the shown code, focused, and then copies its text to the
		// system clipboard.
		mCopyCode.OnFocus();
		mCopyCode.Copy();
	}

	public void OnInvideFBFriend() {
		AudioManager.PlayButtonSound();
		Application.OpenURL(XmlModel.GetLanguage("set_bbsweb"));
	}

	public void OnGetReward(string type, object data) {
		if ("RewardEquip" == type) {
			// The row passes a boxed int as data, which this cast requires.
			mModel.RequestGetInvideReward((int)data);
		}
	}
}
