/*
 * Activity page with a single claim button. Start fills the static texts, loads a floating-label
 * prefab and requests the current state. UpdateData shows the start and end times and sets the
 * button from the get field. EatSuccess shows the received amount as a green floating label and
 * disables the button. A click is refused while the player's orders are already at the maximum.
 */
using System;
using UnityEngine;

namespace SLGLibrary
{
	internal class LActivityEatChickenView : LActivityCommonView
	{
		private UIButton mBtn;
		private UILabel mLbl;
		private GameObject mPanel;
		private GameObject mLabelPrefab;
		private UILabel mLbSTime;
		private UILabel mLbETime;
		private UILabel mLbTip3;
		
		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start() {
			base.Start();
			UILabel lbTip1 = UnityHelper.GetLabel(transform, "textView/lbTip1");
			lbTip1.text = XmlModel.GetLanguage("activity_eat_chicken_info1");
			mLbSTime = UnityHelper.GetLabel(transform, "textView/lbSTime");
			
			UILabel lbTip2 = UnityHelper.GetLabel(transform, "textView/lbTip2");
			lbTip2.text = XmlModel.GetLanguage("activity_eat_chicken_info2");
			mLbETime = UnityHelper.GetLabel(transform, "textView/lbETime");
			
			mLbTip3 = UnityHelper.GetLabel(transform, "textView/lbTip3");
		
			mBtn = UnityHelper.GetButton(transform, "Btn");
			EventDelegate.Add(mBtn.onClick, OnBtn);
			mLbl = UnityHelper.GetLabel(mBtn, "Lbl");

			mPanel = UnityHelper.GetObject(transform, "Panel");
			// The floating-label prefab comes from the Battle module and is cloned for each
			// message.
			mLabelPrefab = AssetManager.LoadAtModule("BattleLabel", "Battle");


			mModel.AddObserver("GetEatChicken", UpdateData);
			mModel.AddObserver("GetEatChickenSuccess", EatSuccess);
			mModel.RequestGetEatChicken();
		}
		
		protected override void OnDestroy() {
			if (mModel != null) {
				mModel.RemoveObserver("GetEatChicken", UpdateData);
				mModel.RemoveObserver("GetEatChickenSuccess", EatSuccess);
			}
		}
		
		private void UpdateData(object data) {
			PresultGetOrderValue v = data as PresultGetOrderValue;
			// time_str must hold the start and end separated by '|'; without a '|', reading
			// times[1] throws.
			string[] times = v.time_str.Split('|');
			mLbSTime.text = times[0];
			mLbETime.text = times[1];
			mLbTip3.text = XmlModel.GetLanguage("activity_eat_chicken_info3") + v.active_desc;

			if (v.get == 0) {		//不可领取
				mBtn.isEnabled = false;
				mLbl.text = XmlModel.GetLanguage("activity_no_eat");;
			} else if (v.get == 1){	//可以领取
				mBtn.isEnabled = true;
				mLbl.text = XmlModel.GetLanguage("activity_eat_chicken");;
			} else if (v.get == 2){	//已领取
				mBtn.isEnabled = false;
				mLbl.text = XmlModel.GetLanguage("activity_eat");;
			}
		}
		
		private void EatSuccess(object data = null) {
			// data must be a boxed int; its value is appended to the localized text.
			string str = XmlModel.GetLanguage("activity_eat_chicken_orders") + (int)data;
			ShowLabel(str, ColorConfig.Green);
			mBtn.isEnabled = false;
			mLbl.text = XmlModel.GetLanguage("activity_eat");;
		}
		
		private void OnBtn() {
			AudioManager.PlayButtonSound ();

			// When orders are at or above orders_max, an alert is shown and no request is sent.
			if (GlobalModel.GetUser().orders >= GlobalModel.GetUser().orders_max) {
				LabelAlert.Show(XmlModel.GetLanguage("activity_eat_chicken_orders_max"));
				return;
			}

			mModel.EatChicken();
		}

		protected void ShowLabel(string text, Color color)
		{
			GameObject lbl = GameObject.Instantiate (mLabelPrefab) as GameObject;
			lbl.transform.parent = mPanel.transform;
			lbl.transform.localScale = Vector3.one;
			// Each label becomes a new child of mPanel at (-30, -50, 1) with the given color, and
			// its tween starts at once.
			lbl.transform.localPosition = new Vector3 (-30, -50, 1);
			UIBattleLabel bl = lbl.GetComponent<UIBattleLabel> ();
			bl.label.color = color; 
			bl.label.text = text;
			bl.StartTween (1, 1);
		}
	}
}
