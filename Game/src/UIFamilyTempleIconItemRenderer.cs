/*
 * Renders one family that can be warred on, from a TempleCanWarFamilyValue: its name, a three-part
 * emblem built from huid, and a fight marker. A click on the row raises "clickIcon" with the data.
 */
using UnityEngine;

public class UIFamilyTempleIconItemRenderer : UIItemRenderer 
{
	UILabel mLblName;
	UISprite mSprIcon1,mSprIcon2,mSprIcon3,mSprFight;

	protected override void Start ()
	{
		mLblName=UnityHelper.GetLabel(transform,"Name");
		mSprIcon1 = UnityHelper.GetSprite(transform, "Icon1");
		mSprIcon2 = UnityHelper.GetSprite(transform, "Icon2");
		mSprIcon3 = UnityHelper.GetSprite(transform, "Icon3");
		mSprFight=UnityHelper.GetSprite(transform,"Fight");
		UIEventListener.Get(gameObject).onClick=OnClickIcon;
		base.Start ();
	}

	void OnClickIcon(GameObject go)
	{
		this.eventHandler("clickIcon",mData);
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			TempleCanWarFamilyValue data=mData as TempleCanWarFamilyValue;
			mLblName.text=data.Name;
			// Icons stay white when against is 1 or the family model is not at war; otherwise they
			// are grayed out.
			if(data.against==1 || !ModelManager.GetModel<FamilyModel>().isWaring)
			{
				mSprIcon1.color = ColorConfig.White;
				mSprIcon2.color = ColorConfig.White;
				mSprIcon3.color = ColorConfig.White;
			}
			else
			{
				mSprIcon1.color = ColorConfig.Gray;
				mSprIcon2.color = ColorConfig.Gray;
				mSprIcon3.color = ColorConfig.Gray;
			}
			if(data.against==1)
			{
				mSprFight.gameObject.SetActive(true);
			}
			else
			{
				mSprFight.gameObject.SetActive(false);
			}
			// huid must hold at least three comma-separated ids, e.g. "4,7,2" gives the sprites
			// 1_4, 2_7 and 3_2.
			var idArray=data.huid.Split(',');
			mSprIcon1.spriteName="1_"+idArray[0];
			mSprIcon2.spriteName="2_"+idArray[1];
			mSprIcon3.spriteName="3_"+idArray[2];
		}
	}
}
