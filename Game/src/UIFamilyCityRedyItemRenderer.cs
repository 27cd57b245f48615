/*
 * Shows one applicant for the city battle with level and name, and marks the current user's own
 * row.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyCityRedyItemRenderer : UIItemRenderer
{
	private UILabel mLblLevel;
	private UILabel mLblName;
	private UISprite mSprBack;
	private UISprite mSprSelf;

	protected override void Start()
	{
		mLblLevel = UnityHelper.GetLabel(transform,"Level");
		mLblName = UnityHelper.GetLabel(transform,"Name");
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");
		mSprSelf = UnityHelper.GetSprite(transform,"Self");
		
		base.Start();
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			BattleCityApplyInfoBaseData value = mData as BattleCityApplyInfoBaseData;
			mLblLevel.text = "Lv."+value.value.Level;
			mLblName.text = value.value.Nickname;
			// The current user's row shows the Self marker on a white back; other rows get a tint
			// from hex 8e7c64.
			if(value.value.Userid == GlobalModel.GetUser().id)
			{
				mSprSelf.gameObject.SetActive(true);
				mSprBack.color = ColorConfig.White;
			}
			else
			{
				mSprSelf.gameObject.SetActive(false);
				mSprBack.color = ColorConfig.HexToRgb("8e7c64");
			}
			// Alpha is set after the colour so the 0.6 transparency applies whatever alpha the
			// assigned colour carried.
			mSprBack.alpha = 0.6f;
		}
	}
}
