/*
 * Reward list cell that reads its data as an "id,count" string, uses the id as the sprite name and
 * shows "x" plus the count; for example "1001,3" shows sprite 1001 with x3.
 */
using UnityEngine;

public class UIAlchemyMaterialRewardItemRenderer : UIItemRenderer
{
	private UISprite mSprIcon;
	private UILabel mLblNum;
	
	protected override void Start()
	{
        mSprIcon = UnityHelper.GetSprite(transform, "icon");
        mLblNum = UnityHelper.GetLabel(transform, "num");
	    base.Start();
	}
	protected override void CommitData()
	{
        if (mData != null)
        {
            string[] idAndNum = mData.ToString().Split(',');
            mSprIcon.spriteName = idAndNum[0];
            mLblNum.text = "x" + idAndNum[1];
        }
	}
}
