/*
 * Lists one member in a battle report at a height of 45. Name and level are greyed with NGUI
 * colour tags when isFail is set and white otherwise. playTween fades the row to alpha 0.2 over
 * one second and then raises finishTweenAlpha.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;
 
public class UIFamilyCityReportMemberItemRenderer : UIActualSizeItemRenderer
{
	private UILabel mLblLevel;
	private UILabel mLblName;

	protected override void Start()
	{
		mActualHeight = 45;
		mLblLevel = UnityHelper.GetLabel(transform,"Level");
		mLblName = UnityHelper.GetLabel(transform,"Name");
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			if (!mIsStart)
			{
				Start();
			}

			FamilyBattleCityReportMemberData value = mData as FamilyBattleCityReportMemberData;
			if (value.isFail)
			{
				mLblName.text = "[808080]"+value.Value.Nickname+"[-]";
				mLblLevel.text = "[808080]Lv."+value.Value.Level+"[-]";
			}
			else
			{
				mLblName.text = "[ffffff]"+value.Value.Nickname+"[-]";
				mLblLevel.text = "[ffffff]Lv."+value.Value.Level+"[-]";
			}
		}
	}

	public void playTween()
	{
		var twp = TweenAlpha.Begin(gameObject,1,0.2f);
		// The true argument makes the delegate one-shot, so finishTweenAlpha fires once per tween.
		EventDelegate.Add(twp.onFinished,delegate {
			eventHandler("finishTweenAlpha", mData);
		},true);
	}
}
