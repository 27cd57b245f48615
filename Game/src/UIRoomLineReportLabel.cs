/*
 * Row of three labels. SetData looks the labels up on first use, so it needs no setup call and can
 * be called repeatedly.
 */
using UnityEngine;

public class UIRoomLineReportLabel : MonoBehaviour {

	private UILabel mLabel1;
	private UILabel mLabel2;
	private UILabel mLabel3;

	public void SetData(string info1, string info2, string info3) {
		if (mLabel1==null) {
			mLabel1 = UnityHelper.GetLabel(transform, "Label 1");
			mLabel2 = UnityHelper.GetLabel(transform, "Label 2");
			mLabel3 = UnityHelper.GetLabel(transform, "Label 3");
		}
		mLabel1.text = info1;
		mLabel2.text = info2;
		mLabel3.text = info3;
	}
}
