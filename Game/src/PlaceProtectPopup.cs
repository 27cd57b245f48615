/*
 * Popup for buying protection. It fills a dropdown with the protection durations from
 * XmlPlaceProtect, in hours, and shows the gold cost of the chosen one. On confirm it checks the
 * user's gold. It then either passes the 1-based option number to the caller's handler or offers
 * to open the Pay module, and closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlaceProtectPopup : UIAutoCommitBehaviour
{
	public EventHandler eventHandler;
	UIPopupList mPopupList;
	UILabel mLbFirstList;
	UILabel mLbPrice;
	UIButton mBtnConfirm;
	UIButton mBtnCancel;
	List<XmlPlaceProtect> mTimeList;
	/// <summary>
	/// 1-based position of the chosen dropdown item, which is also passed as the protection type;
	/// it stays 0 until the user picks one.
	/// </summary>
	int mLastType;

	protected override void Start()
	{
		mTimeList = XmlModel.GetAll<XmlPlaceProtect>();
		mPopupList = UnityHelper.Get<UIPopupList>(transform, "TimeMenu");
		mLbFirstList = UnityHelper.GetLabel(mPopupList.transform, "Label");
		mLbFirstList.text = XmlModel.GetLanguage("place_select");
		foreach (XmlPlaceProtect item in mTimeList)
		{
			// Integer division turns seconds into whole hours, so 7200 shows as "2" followed by
			// the hours word.
			mPopupList.items.Add((item.protect_time / 3600).ToString() + XmlModel.GetLanguage("place_xiaoshi"));
		}
		EventDelegate.Add(mPopupList.onChange, OnChangeTime);
		mLbPrice = UnityHelper.GetLabel(transform, "lbGold");
		UnityHelper.GetLabel(transform, "lbProtect").text = XmlModel.GetLanguage("place_protected");
		mBtnConfirm = UnityHelper.GetButton(transform, "btnConfirm");
		EventDelegate.Add(mBtnConfirm.onClick, OnConfirm);
		UnityHelper.GetLabel(mBtnConfirm.transform, "Label").text = XmlModel.GetLanguage("com_confirm");
		mBtnCancel = UnityHelper.GetButton(transform, "btnCancel");
		EventDelegate.Add(mBtnCancel.onClick, OnCancel);
		UnityHelper.GetLabel(mBtnCancel.transform, "Label").text = XmlModel.GetLanguage("com_cancel");

		UnityHelper.GetLabel(transform, "btnConfirm/Label").text = XmlModel.GetLanguage("com_confirm");
		UnityHelper.GetLabel(transform, "btnCancel/Label").text = XmlModel.GetLanguage("com_cancel");
		base.Start();
	}

	void OnChangeTime()
	{
		mLbFirstList.text = mPopupList.value;
		// The dropdown items were added in the same order as mTimeList, so an item's position maps
		// straight to its table row.
		mLastType = GetIndex(mPopupList.value) + 1;
		// The price is the second field of cost_gold when it is split on '_'.
		mLbPrice.text = string.Format(XmlModel.GetLanguage("place_xiaohao"), mTimeList[mLastType - 1].cost_gold.Split('_')[1]);
		mLbPrice.GetComponent<UIAddSpriteAtLabel>().Refresh();
	}

	int GetIndex(string time)
	{
		for (int i = 0; i < mPopupList.items.Count; i ++)
		{
			if (mPopupList.items[i] == time)
				return i;
		}
		return -1;
	}

	void OnConfirm()
	{
		AudioManager.PlayButtonSound();
		// With nothing chosen, confirm returns early and leaves the popup open.
		if (mLastType < 1)
			return;
		if (GlobalModel.GetUser().gold >= int.Parse(mTimeList[mLastType - 1].cost_gold.Split('_')[1]))
		{
			if (eventHandler != null)
				eventHandler(mLastType);
		}
		else
		{
			Alert a = Alert.Show(XmlModel.GetLanguage("under_payTip"), null, 2, null, delegate(int detail)
				{
					if (detail == 1)
					{
						ModuleManager.Show("Pay", false);
					}
				}, null, null, false);
			a.LabelYes = XmlModel.GetLanguage("under_pay");
		}
		// Reached for both outcomes, enough gold or not, so the popup closes in either case.
		PopupManager.RemovePopup(gameObject, true);
	}

	void OnCancel()
	{
		AudioManager.PlayCloseSound();
		PopupManager.RemovePopup(gameObject, true);
	}

	public static void Show(EventHandler eventHandler)
	{
		GameObject go = GameObject.Instantiate(AssetManager.LoadAtModule("PlaceProtectPopup", "Place")) as GameObject;
		PopupManager.AddPopup(go, true, false);
		
		PlaceProtectPopup popup = go.GetComponent<PlaceProtectPopup>();
		popup.eventHandler = eventHandler;
		popup.InvalidNow();
	}
}
