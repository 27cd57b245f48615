/*
 * List row for a friend name string. A click reports "Select" with the row's single FBFriendValue,
 * carrying the name and the toggle's current state.
 */
using UnityEngine;

public class UIFBFriendItemRender : UIItemRenderer {

	private FBFriendValue mFriendValue;
	private UIToggle mToggle;
	protected override void Start() {
		mFriendValue = new FBFriendValue();
		mToggle = gameObject.GetComponent<UIToggle>();
		base.Start();
		mFriendValue.name = mData as string;
		UILabel lblName = UnityHelper.GetLabel(transform, "lbName");
		lblName.text = mFriendValue.name;

		UIEventListener.Get(gameObject).onClick = OnClickItem;
	}

	void OnClickItem(GameObject go) {
		if (eventHandler != null) {
			mFriendValue.isSelect = mToggle.value;
			eventHandler("Select", mFriendValue);

		}
	}
}
