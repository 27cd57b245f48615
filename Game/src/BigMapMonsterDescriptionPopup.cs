/*
 * Shows a description popup with a countdown, updated each second, to 23:59:59 of the current
 * server day. RefreshTime fetches the Time label, computes the remaining count and draws it at
 * once. Update then calls UpdateTime once per second to redraw and decrement the count. UpdateTime
 * writes to the label that RefreshTime fetches.
 */
using UnityEngine;
using System;

public class BigMapMonsterDescriptionPopup : UIScriptBehaviour
{
	private UILabel mTime;
	private long mLessTime;
	private float mDeltaTime;
	
	protected override void Start()
	{
		UnityHelper.SetLabelText(transform, "Title/Label", "bigmap_shuoming");
		UnityHelper.SetLabelText(transform, "Description", "bigmap_monster_desc");
		
		{
			UIButton button = UnityHelper.GetButton(transform, "Close");
			EventDelegate.Add(button.onClick, new EventDelegate.Callback(OnClickClose));
		}
		
		base.Start();
		enabled = true;
	}
	
	private void Update()
	{
		mDeltaTime += Time.deltaTime;
		if (mDeltaTime >= 1.0f) {
			// Subtracting one rather than zeroing keeps the leftover fraction of a long frame, so
			// the ticks do not drift.
			mDeltaTime--;
			UpdateTime();
		}
	}
	
	private void UpdateTime()
	{
		// Once past zero the countdown restarts from the new day's end on the next tick.
		if (mLessTime < 0) {
			RefreshTime();
			return;
		}
		mTime.text = XmlModel.GetLanguage("bigmap_monster_time") + TimeHelper.GetString((int)mLessTime);
		mLessTime--;
	}
	
	#region UI Events
	
	private void OnClickClose()
	{
		gameObject.SetActive(false);
	}

	#endregion
	
	public void RefreshTime()
	{
		if (mTime == null) {
			mTime = UnityHelper.GetLabel(transform, "Time");
		}
		
		DateTime now = TimeHelper.GetServerTime();
		DateTime later = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);
		// The count is decremented once per tick, so it is treated as seconds. For example, a
		// server time of 23:00:00 gives 3599.
		mLessTime = TimeHelper.ConvertDateTimeInt(later) - TimeHelper.ConvertDateTimeInt(now);
		mDeltaTime = 0.0f;
		
		UpdateTime();
	}
}
