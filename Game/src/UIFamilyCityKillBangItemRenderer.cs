/*
 * Shows one kill ranking entry with its nickname and count.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyCityKillBangItemRenderer : UIItemRenderer
{
	private UILabel mLblName;
	private UILabel mLblNum;
	private UISprite mSprBack;
	
	protected override void Start()
	{
		mLblName = UnityHelper.GetLabel(transform,"Name");
		mLblNum = UnityHelper.GetLabel(transform,"Num");
		mSprBack = UnityHelper.GetSprite(transform,"BackGround");

		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			BattleCityRankingInfoListData value = mData as BattleCityRankingInfoListData;
			mLblName.text = value.value.Nickname;
			mLblNum.text = value.value.Num.ToString();
			// Indexes up to 3 get their own background, "orange" plus the index, e.g. orange2 for
			// index 2. Past 3, odd indexes get panel2 and even ones get no background, which makes
			// alternating stripes.
			if(value.index > 3)
			{
				if(value.index % 2 == 0)
				{
					mSprBack.gameObject.SetActive(false);
				}
				else
				{
					mSprBack.gameObject.SetActive(true);
					mSprBack.spriteName = "panel2";
				}
			}
			else
			{
				mSprBack.gameObject.SetActive(true);
				mSprBack.spriteName = "orange"+value.index;
			}
		}
	}
}
