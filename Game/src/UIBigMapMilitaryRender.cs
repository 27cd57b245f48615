/*
 * Renders one entry in the army movement list, with a description, target coordinates and a Goto
 * button. When the matching XmlBigMapMilitary record has countdown set to 1, Update refreshes a
 * progress bar once a second until the arrival time passes. It then raises Finish through
 * eventHandler and stops updating.
 */
using System;
using UnityEngine;

public class UIBigMapMilitaryRender : UIItemRenderer
{
	private UISprite mIcon;
	private UILabel mText;
	private UILabel mPosition;
	
	private UIProgressBar mProgress;
	private UILabel mProgressLabel;
	
	private float deltaTime = 0;
	
	protected override void Start()
	{
		mIcon = UnityHelper.GetSprite(transform, "Icon");
		mText = UnityHelper.GetLabel(transform, "Text");
		mPosition = UnityHelper.GetLabel(transform, "Position");
		mProgress = UnityHelper.Get<UIProgressBar>(transform, "Progress");
		mProgressLabel = UnityHelper.GetLabel(mProgress, "Label");
		UIButton btnGoto = UnityHelper.GetButton(transform, "Goto");
		
		EventDelegate.Add(btnGoto.onClick, OnClickGoto);
		
		UnityHelper.SetLabelText(btnGoto.transform, "Label", "bigmap_qianwang");
		
		base.Start();
	}

	protected override void CommitData()
	{
		BigMapArmyMilitaryListValue v = mData as BigMapArmyMilitaryListValue;
		XmlBigMapMilitary military = XmlModel.Get<XmlBigMapMilitary>(v.stype);
		
		mText.text = military.desc;
		mPosition.text = "X:" + v.x + " Y:" + v.y;

		// Only countdown entries keep Update enabled. Other entries hide the bar and stay idle.
		if (military.countdown == 1)
		{
			mProgress.gameObject.SetActive(true);
			
			// The first fill is set directly, with no tween, so a reused row does not animate from
			// its old value.
			UpdateTime(false);
			
			enabled = true;
		}
		else
		{
			mProgress.gameObject.SetActive(false);
			
			enabled = false;
		}
	}
	
	private void UpdateTime(bool tween)
	{
		BigMapArmyMilitaryListValue v = mData as BigMapArmyMilitaryListValue;
		
		// Reduced time counts as already elapsed. With stime 100, etime 400, reduce_time 30 and
		// now 250, used is 180, total is 300, left is 120, and the bar shows 0.6.
		long used = TimeHelper.ticks - v.stime + v.reduce_time;
		int total = v.etime - v.stime;
		int left = total - (int)used;
		
		mProgressLabel.text = string.Format(XmlModel.GetLanguage("bigmap_daodashijiandaoshu"), TimeHelper.GetString(left));
		
		if (tween)
		{
			UITweenBar.Begin(mProgress, (float)used / total, 1);
		}
		else
		{
			mProgress.value = (float)used / total;
		}
		
		// Finish is raised once. Disabling the component stops further ticks.
		if (left <= 0)
		{
			eventHandler(OnTriggerArgs.Finish, mData);
			enabled = false;
		}
	}
	
	private void Update()
	{
		// The remainder is carried over, so ticks stay one second apart even when frame times
		// vary.
		deltaTime += Time.deltaTime;
		if (deltaTime >= 1.0f)
		{
			deltaTime -= 1.0f;
			UpdateTime(true);
		}
	}
	
	private void OnClickGoto()
	{
		AudioManager.PlayButtonSound();
		eventHandler(OnTriggerArgs.Goto, mData);
	}
}
