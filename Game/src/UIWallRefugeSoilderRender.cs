/*
 * Renders one soldier type in the refuge picker, where a slider chooses how many of value.num to
 * send. Slider moves become a count that is reported to the parent as a "Change" event carrying
 * this renderer, and the parent reads that count through Value or sets it through Value.
 */
using UnityEngine;

public class UIWallRefugeSoilderRender : UIItemRenderer
{
	private UISprite mHeadBG;
	private UISprite mHeadIcon;
	private UISlider mSlider;
	private UILabel mCareer;
	private UISprite mCareerIcon;
	private UILabel mCount;
	private UIButton mReduce;
	private UIButton mIncrease;
	private int mValue;

	protected override void Start()
	{
		// The guard matters because the Value setter can run Start early; without it the click
		// handlers would be added a second time.
		if(!mIsStart)
		{
            mHeadBG = UnityHelper.GetSprite(transform, "Head");
            mHeadIcon = UnityHelper.GetSprite(transform, "Head/Icon");
            mSlider = UnityHelper.Get<UISlider>(transform, "Slider");
            mCareer = UnityHelper.GetLabel(transform, "Career");
            mCareerIcon = UnityHelper.GetSprite(transform, "Career/Icon");
			mCount = UnityHelper.GetLabel(transform,"Count/Label");
            mReduce = UnityHelper.GetButton(transform, "Slider/Reduce");
            mIncrease = UnityHelper.GetButton(transform, "Slider/Increase");
			EventDelegate.Add(mReduce.onClick,OnReduceChangeSlider);
			EventDelegate.Add(mIncrease.onClick,OnIncreaseChangeSlider);
			EventDelegate.Add(mSlider.onChange,OnChangeSlider);
			base.Start();
		}
	}

	protected override void CommitData()
	{
		ArenaSoldierValue value = mData as ArenaSoldierValue;
		XmlSTrain item = XmlModel.Get<XmlSTrain>(value.id);

		mHeadBG.spriteName = "headIcon" + (item.s_lv + 1);
		mHeadIcon.spriteName = item.photo;
		mCareer.text = item.name;
		mCareerIcon.spriteName = item.s_type.ToString();
	}

	private void OnChangeSlider()
	{
		ArenaSoldierValue value = mData as ArenaSoldierValue;
		if(value != null)
		{
			// The count rounds up: num 7 at slider 0.5 gives 3.5, which becomes 4, so any non-zero
			// slider position yields at least 1 while num is positive.
			mValue = Mathf.CeilToInt(value.num * mSlider.value);
			mCount.text = mValue.ToString("N0");
            eventHandler("Change", this);
		}
	}

	private void OnReduceChangeSlider()
	{
        AudioManager.PlayButtonSound();
		// Each button press moves the slider by 5% of the total.
		mSlider.value -= 0.05f;
	}

	private void OnIncreaseChangeSlider()
	{
        AudioManager.PlayButtonSound();
		mSlider.value += 0.05f;
	}

	public int Value
	{
		set
		{
			// Setting the same value does nothing, so the slider is not moved again.
			if(mValue != value)
			{
				if(!mIsStart)
				{
					Start();
				}
				ArenaSoldierValue item = mData as ArenaSoldierValue;
				// The float cast avoids integer division; 250 of 1000 gives 0.25. item.num must
				// not be zero.
				mSlider.value = (float) value / item.num;
				mCount.text = value.ToString("N0");
				// mValue is stored last, so Value returns exactly the number the caller set.
				mValue = value;
			}
		}
		get { return mValue; }
	}
}
