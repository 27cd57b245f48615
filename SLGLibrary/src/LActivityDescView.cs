/*
 * Generic activity page that shows an activity's description and time window. For ids listed in ID
 * it also adds a jump button that opens another window.
 */
using UnityEngine;

namespace SLGLibrary
{
	internal class LActivityDescView : LActivityCommonView
	{
		enum ActivityID
		{
			ForceCollect = 37,
		}
		
		private const int BTN_OFFSET = -180;
		private int mActivityID;
		/// <summary>
		/// Activity ids that get a jump button; OnJumpBtnClick needs a case for each id for the
		/// button to do anything.
		/// </summary>
		private int[] ID = new int[1] {37};
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			ActivityDescView v = mScript as ActivityDescView;
			ActTabData value = v.TabData () as ActTabData;
			mActivityID = value.id;

			// 文本转行
			mLbTips.text = value.desc.Replace ("\\n", "\n");
			// The time format receives stime, etime and an empty third argument. Escaped \n
			// sequences become line breaks, as in the description.
			UnityHelper.GetLabel (transform, "TipsScrollView/lbTime").text = string.Format (XmlModel.GetLanguage ("activity_slot_time"), value.stime, value.etime, "").Replace ("\\n", "\n");

			for (int i = 0; i < ID.Length; i++)
			{
				if (ID [i] == mActivityID)
				{
					SetJumpButton ();
					break;
				}
			}
		}
		
		private void SetJumpButton ()
		{
			GameObject btnPrefab = Resources.Load ("Control/Button") as GameObject;
			GameObject jumpButton = GameObject.Instantiate (btnPrefab) as GameObject;
			// The button is parented to this page, at scale one and position (-180, -180) in local
			// space.
			jumpButton.transform.parent = gameObject.transform;
			jumpButton.transform.localScale = Vector3.one;
			jumpButton.transform.localPosition = new Vector3 (BTN_OFFSET, BTN_OFFSET, 0);
			
			UnityHelper.GetLabel (jumpButton, "Label").text = XmlModel.GetLanguage ("sevenday_getbtn0");
			
			UIEventListener.Get (jumpButton).onClick = OnJumpBtnClick;
		}
		
		private void OnJumpBtnClick (GameObject go)
		{
			int btnId = mActivityID;
			switch (btnId)
			{
			case ((int)ActivityID.ForceCollect):
				// 跳转到强于全服界面
				Window.Show ("ForceCollection");
				break;
			default:
				break;
			}
		}
	}
}
