/*
 * Renders one family in an against list from a BattleTeamAgainstFigureListValue: its name and,
 * when Family_huId holds exactly three comma-separated ids, a three-part emblem. Start hides the
 * icons and the line and clears the background. CommitData then sets the emblem, resets the colors
 * to white, hides the line and sets the background sprite.
 */
using UnityEngine;

public class UIFamilyTianxiaAgainstItemRenderer : UIItemRenderer 
{
	UILabel mLblName;
	UISprite mSprBack,mSprIcon1,mSprIcon2,mSprIcon3,mSprLine;
	protected override void Start ()
	{
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mSprBack=UnityHelper.GetSprite(transform,"BackGround");
		mSprIcon1=UnityHelper.GetSprite(transform,"icon/icon1");
		mSprIcon2=UnityHelper.GetSprite(transform,"icon/icon2");
		mSprIcon3=UnityHelper.GetSprite(transform,"icon/icon3");
		mSprIcon1.gameObject.SetActive(false);
		mSprIcon2.gameObject.SetActive(false);
		mSprIcon3.gameObject.SetActive(false);
		mSprLine = UnityHelper.GetSprite(transform, "Line");
		mSprLine.gameObject.SetActive(false);
		mSprBack.spriteName=string.Empty;
		base.Start ();
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			BattleTeamAgainstFigureListValue data=mData as BattleTeamAgainstFigureListValue;
			var idArray=data.Family_huId.Split(',');
			mLblName.text=data.Family_name;
			// With any other id count the icon sprites are cleared, but their active state is left
			// as it was.
			if(idArray.Length==3)
			{
				mSprIcon1.gameObject.SetActive(true);
				mSprIcon2.gameObject.SetActive(true);
				mSprIcon3.gameObject.SetActive(true);
				// E.g. "4,7,2" gives the sprites 1_4, 2_7 and 3_2.
				mSprIcon1.spriteName="1_"+idArray[0];
				mSprIcon2.spriteName="2_"+idArray[1];
				mSprIcon3.spriteName="3_"+idArray[2];
			}
			else
			{
				mSprIcon3.spriteName=mSprIcon2.spriteName=mSprIcon1.spriteName=string.Empty;
			}
			mSprLine.gameObject.SetActive(false);
			// The colors are reset on every commit so a reused row does not keep a tint from
			// earlier data.
			mSprIcon1.color = ColorConfig.White;
			mSprIcon2.color = ColorConfig.White;
			mSprIcon3.color = ColorConfig.White;
			mLblName.color = ColorConfig.White;
			mSprBack.spriteName="panel7";
		}
	}
}
