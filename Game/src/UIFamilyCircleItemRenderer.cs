/*
 * Shows a family member's avatar and name from a RankingValue. A UserId of 0 hides both, a
 * positive id uses the sprite "h" plus AvatarID, and a negative id falls back to a fixed head
 * sprite.
 */
using UnityEngine;
using ProtoBuf;
using ProtoBuf.Meta;

public class UIFamilyCircleItemRenderer : UIItemRenderer
{
	private UISprite mSprHead;
	private UILabel mLblName;
	
	protected override void Start()
	{
		mSprHead = UnityHelper.GetSprite(transform,"Head");
		mLblName = UnityHelper.GetLabel(transform,"Name");
		
		base.Start();
	}
	
	protected override void CommitData()
	{
		if(mData != null)
		{
			RankingValue value = mData as RankingValue;
			if(value.UserId != 0)
			{
				mSprHead.gameObject.SetActive(true);
				mLblName.gameObject.SetActive(true);
				if (value.UserId > 0)
				{
					mSprHead.spriteName = "h"+value.AvatarID;
				}
				else
				{
					mSprHead.spriteName = "h27000001";
				}
				mLblName.text = value.Nickname;
			}
			else
			{
				mSprHead.gameObject.SetActive(false);
				mLblName.gameObject.SetActive(false);
			}
		}
	}
}
