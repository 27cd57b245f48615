/*
 * Shows a small popup that lets the player send a treasure-map team invitation through
 * ChatModel.RequestShow, to either the family or the world chat, passing the current room's
 * hoard_id and team_key from TreasureMapModel. Start wires the buttons and subscribes
 * OnInvideSuccess to "Invide" on both ChatModel and TreasureMapModel, and OnJoinMap to "JoinMap"
 * on TreasureMapModel. Any of these notifications closes the popup, and OnClose removes the same
 * observers. The static Show loads the prefab from the TreasureMap module and hands the instance
 * to PopupManager.
 */
using UnityEngine;

public class TreaMapInvidePopup : Popup {
	
	private const int INVIDE_TYPE = 5;
	
	private UIButton mBtnFamily;
	
	/// <summary>
	/// Set once in Start from the user's family_id, where 0 means no family. In that case the
	/// family button only shows a tip instead of sending a request.
	/// </summary>
	private bool mIsNoFamily;
	
	private ChatModel mChatModel;
	
	private TreasureMapModel mModel;
	
	protected override void Start() {
		mChatModel = ModelManager.GetModel<ChatModel>();
		mChatModel.AddObserver("Invide", OnInvideSuccess);
		mModel = ModelManager.GetModel<TreasureMapModel>();
		mModel.AddObserver("Invide", OnInvideSuccess);
		mModel.AddObserver("JoinMap", OnJoinMap);
		
		UILabel lbTitle = UnityHelper.GetLabel(transform, "lbTitle");
		lbTitle.text = XmlModel.GetLanguage("com_tips");
		
		UILabel lbText = UnityHelper.GetLabel(transform, "lbText");
		lbText.text = XmlModel.GetLanguage("treasuremap_invide_familyorworld");
		
		// A click anywhere on the popup root also closes it, not only the close button.
		UIEventListener.Get(gameObject).onClick = (go) => {
			OnClose();
		};
		
		UIButton btnClose = UnityHelper.GetButton(transform, "btnClose");
		EventDelegate.Add(btnClose.onClick, OnClose);
		
		mIsNoFamily = 0 == GlobalModel.GetUser().family_id;
		
		mBtnFamily = UnityHelper.GetButton(transform, "ButtonGrid/btnFamily");
		EventDelegate.Add(mBtnFamily.onClick, OnInvideFamily);
		UnityHelper.GetLabel(mBtnFamily, "Label").text = XmlModel.GetLanguage("city_lianmeng");
		
		UIButton btnWorld = UnityHelper.GetButton(transform, "ButtonGrid/btnWorld");
		EventDelegate.Add(btnWorld.onClick, () => {
			// The third argument is 1 here and 2 in OnInvideFamily. RoomData is read at click
			// time, so RoomData.teamInfo must be set while the popup is open.
			mChatModel.RequestShow(INVIDE_TYPE, mModel.RoomData.teamInfo.hoard_id, 1, mModel.RoomData.teamInfo.team_key);
		});
		UnityHelper.GetLabel(btnWorld, "Label").text = XmlModel.GetLanguage("city_world");
	}
	
	private void OnInvideSuccess(object obj) {
		LabelAlert.Show(XmlModel.GetLanguage("treasuremap_invide_success"));
		OnClose();
	}
	
	private void OnJoinMap(object obj) {
		OnClose();
	}
	
	private void OnInvideFamily() {
		if (mIsNoFamily) {
			LabelAlert.Show(XmlModel.GetLanguage("treasuremap_no_family"));
		} else {
			mChatModel.RequestShow(INVIDE_TYPE, mModel.RoomData.teamInfo.hoard_id, 2, mModel.RoomData.teamInfo.team_key);
		}
	}
	
	protected override void OnClose() {
		base.OnClose();
		AudioManager.PlayCloseSound();
		// The null checks cover OnClose running before Start has fetched the models.
		if (null != mModel) {
			mModel.RemoveObserver("Invide", OnInvideSuccess);
			mModel.RemoveObserver("JoinMap", OnJoinMap);
		}
		if (null != mChatModel) {
			mChatModel.RemoveObserver("Invide", OnInvideSuccess);
		}
	}
	
	public static void Show() {
		GameObject go = AssetManager.LoadAtModule("TreaMapInvidePopup", "TreasureMap");
		// Nothing is shown if the prefab cannot be loaded.
		if (null == go) {
			return;
		}
		GameObject popupGO = GameObject.Instantiate(go) as GameObject;
		PopupManager.AddPopup(popupGO);
	}
}
