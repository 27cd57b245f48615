/*
 * Renders one family technology card from a FamilyTechData: an icon keyed by tid, the name, level
 * and description, a selected marker, and a progress bar of cur over max. Clicking an unselected
 * card raises "changeIcon". ChangePro tweens the numbers and the bar toward a new TechValue. It
 * then either plays the level-up animation or raises "refreshTech" straight away. FinishAnimate
 * raises "refreshTech" once that animation ends.
 */
using UnityEngine;

public class UIFamilyTechItemRenderer : UIItemRenderer 
{
	UISprite SprIcon,SprSelected;
	UILabel mLblName,mLblLevel,mLblDesc,mLblProNum1,mLblProNum2;
	UIProgressBar mPro;
	UIAnimation mAnimation;


	protected override void Start ()
	{
		SprIcon=UnityHelper.GetSprite(transform,"Icon");
		SprSelected=UnityHelper.GetSprite(transform,"Selected");
		mLblName=UnityHelper.GetLabel(transform,"Name");
		mLblLevel=UnityHelper.GetLabel(transform,"Level/Label");
		mLblDesc=UnityHelper.GetLabel(transform,"Desc");
		mLblProNum1=UnityHelper.GetLabel(transform,"ProNum1");
		mLblProNum2=UnityHelper.GetLabel(transform,"ProNum2");
		mPro=UnityHelper.Get<UIProgressBar>(transform,"Progress");
		mAnimation=UnityHelper.Get<UIAnimation>(transform,"Animation");
		// The level-up animation starts hidden and is only shown by ChangePro when a level is
		// gained.
		mAnimation.gameObject.SetActive(false);
		UIEventListener.Get(gameObject).onClick=OnClickIcon;
		base.Start ();
	}

	void OnClickIcon(GameObject go)
	{
		if((mData as FamilyTechData).isSelected)
		{
			return;
		}
		this.eventHandler("changeIcon",mData);
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			var data=(mData as FamilyTechData);
			if(data.isSelected)
			{
				SprSelected.gameObject.SetActive(true);
			}
			else
			{
				SprSelected.gameObject.SetActive(false);
			}
			SprIcon.spriteName=data.techValue.tid.ToString();
			mLblName.text=data.xml.technology_name;
			mLblLevel.text="Lv."+data.techValue.lv.ToString();
			mLblDesc.text=data.xml.technology_explain;
			// A max of 0 marks a maxed technology: both numbers read Max and the bar is full,
			// which also keeps the division below from running with a zero divisor.
			if(data.techValue.max==0)
			{
				mLblProNum1.text="Max";
				mLblProNum2.text="Max";
				mPro.value=1;
			}
			else
			{
				mLblProNum1.text=data.techValue.cur.ToString("N0");
				mLblProNum2.text=data.techValue.max.ToString("N0");
				// Multiplying by 1.0f makes the division floating-point, e.g. 30 of 120 gives 0.25
				// rather than integer 0.
				mPro.value= data.techValue.cur*1.0f/data.techValue.max;
			}
		}
	}

	public void ChangePro(TechValue val,bool isLevelUp)
	{
		UITweenNumber.Begin(mLblProNum1,val.cur,"N0",1);
		UITweenNumber.Begin(mLblProNum2,val.max,"N0",1);

		// The fourth argument is the number of levels gained since the shown data, e.g. going from
		// lv 3 to lv 5 passes 2.
		UITweenBar.Begin(mPro,val.cur*1.0f/val.max,1,val.lv-(mData as FamilyTechData).techValue.lv,()=>{
			//播放声音

			AudioManager.PlaySound("item_up");
			if(isLevelUp)
			{
				mAnimation.gameObject.SetActive(true);
				mAnimation.Play();
				mAnimation.onFinished=FinishAnimate;
				UITweenNumber.Begin(mLblProNum1,val.cur);
				UITweenNumber.Begin(mLblProNum2,val.max);
			}
			else
			{
				this.eventHandler("refreshTech",null);
			}
		});
	}


	void FinishAnimate()
	{
		mAnimation.gameObject.SetActive(false);
		this.eventHandler("refreshTech",null);
	}

}
