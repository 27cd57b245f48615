/*
 * List row for one blacklisted user. It shows the nickname and forwards the remove button as
 * "RemoveBlackMember", with the row's UserBlackValue, to the list's eventHandler.
 */
using UnityEngine;

public class UIBlackMemberItemRenderer : UIItemRenderer {

	private UILabel mLblName;

	protected override void Start() {
		mLblName = UnityHelper.GetLabel(transform, "Name");
		EventDelegate.Add(UnityHelper.GetButton(transform, "Remove").onClick, OnClickRemove);

		UnityHelper.GetLabel(transform, "Remove/Label").text = XmlModel.GetLanguage("set_yichuheimingdan");

		base.Start();
	}
	
	private void OnClickRemove() {
		if (eventHandler != null)
			eventHandler("RemoveBlackMember", mData);
	}

	protected override void CommitData() {
		// Null data leaves the name label unchanged.
		if (mData != null) {
			UserBlackValue value = mData as UserBlackValue;
			mLblName.text = value.nickname;
		}
	}
}
