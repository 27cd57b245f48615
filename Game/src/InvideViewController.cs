/*
 * Popup frame with two tabs that swap between the invite-friend and enter-code child views. Show
 * loads the prefab and registers it with PopupManager. Start sets the labels and selects the
 * invite-friend tab. The popup closes from the close button or from a click on the root object.
 */
using UnityEngine;

public class InvideViewController : Controller {

	private GameObject mInvideFriendView;
	private GameObject mEnterCodeView;

	protected override void Start() {
		UIToggle inviteFriend = UnityHelper.Get<UIToggle>(transform, "background/InvideFriend");
		inviteFriend.value = true;

		UILabel lbTitle = UnityHelper.Get<UILabel>(transform, "background/background/lbTitle");
		lbTitle.text = XmlModel.GetLanguage("invide_invidefriend");

		UILabel btnInvideFriend = UnityHelper.Get<UILabel>(transform, "background/InvideFriend/Label");
		btnInvideFriend.text = XmlModel.GetLanguage("invide_invidefriend");

		UILabel btnEnterCode = UnityHelper.Get<UILabel>(transform, "background/EnterCode/Label");
		btnEnterCode.text = XmlModel.GetLanguage("invide_writecode");

		mInvideFriendView = UnityHelper.GetObject(transform, "background/window/InvideFriendView");
		mEnterCodeView = UnityHelper.GetObject(transform, "background/window/EnterCodeView");

		UIButton closeBtn = UnityHelper.GetButton(transform, "background/background/btnClose");
		EventDelegate.Add(closeBtn.onClick, OnClose);
		// Clicks on the popup's root object also close it, as the close button does.
		UIEventListener.Get(gameObject).onClick = delegate(GameObject go) {
			OnClose();
		};
		base.Start();
	}

	public void OnInvideFriend(bool isSelect) {
		// Calls with false are ignored, so only the tab being selected plays the sound and swaps
		// the views.
		if (isSelect) {
			AudioManager.PlayButtonSound();
			mInvideFriendView.SetActive(true);
			mEnterCodeView.SetActive(false);
		}
	}

	public void OnEnterCode(bool isSelect) {
		if (isSelect) {
			AudioManager.PlayButtonSound();
			mEnterCodeView.SetActive(true);
			mInvideFriendView.SetActive(false);
		}
	}

	public static void Show(Transform parent) {
		GameObject gameObj = AssetManager.LoadAtModule("InvideView", "Setting");
		GameObject go	   = (GameObject) Instantiate(gameObj);
		PopupManager.AddPopup(go, true, true, parent);
	}
}
