/*
 * Renders one family task ranking row from a RankingValue: the rank, the nickname, and the count
 * with group separators followed by the localized times suffix.
 */
using UnityEngine;

public class UIFamilyTaskRankItemRenderer : UIItemRenderer
{
	UILabel mLblRank;
	UILabel mLblName;
	UILabel mLblNum;
	protected override void Start ()
	{
		mLblRank = UnityHelper.GetLabel (transform, "Rank");
		mLblName = UnityHelper.GetLabel (transform, "Name");
		mLblNum = UnityHelper.GetLabel (transform, "Num");
		base.Start ();
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{
			RankingValue data=mData as RankingValue;
			mLblRank.text=data.Order.ToString();
			mLblName.text=data.Nickname;
			mLblNum.text=data.Num.ToString("N0")+XmlModel.GetLanguage("family_taskTimes");
		}
	}
}
