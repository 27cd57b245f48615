/*
 * Renders one temple ranking row for either a per-player RankingValue or a per-family
 * RankingTempleValue, chosen by the runtime type of mData. Both branches show the count and rank
 * the same way and highlight the current user's row. The player branch shows the nickname and the
 * first emblem. The family branch shows the second emblem and the family level label instead.
 */
using UnityEngine;

public class UIFamilyTempleRankItemRenderer : UIItemRenderer
{
	UILabel rankTop3,rank,mLblName,mLblFamilyLevel,num;
	UISprite mSprRank,mSprNumBack,mSprBack;
	UIFamilyEM mFamilyEM,mFamilyEM2;

	/// <summary>
	/// Indexed directly by Order, so entries 1 to 3 hold the colors for ranks 1 to 3.
	/// </summary>
	string[] strColor=new string[]{"","[ff5a00]","[ff8208]","[ffba00]"};
	protected override void Start ()
	{
		rankTop3= UnityHelper.GetLabel(transform, "SprRank/Rank");
		rank=UnityHelper.GetLabel(transform, "Rank");
		mLblName = UnityHelper.GetLabel(transform, "Name");
		mLblFamilyLevel=UnityHelper.GetLabel(transform,"FamilyLevel");
		num = UnityHelper.GetLabel(transform, "Num");
		mSprRank = UnityHelper.GetSprite(transform, "SprRank");
		mSprNumBack = UnityHelper.GetSprite(transform, "NumBack");
		mSprBack = UnityHelper.GetSprite(transform, "BackGround");
		mFamilyEM = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM");
		mFamilyEM2 = UnityHelper.Get<UIFamilyEM>(transform, "FamilyEM2");
		base.Start ();
	}

	protected override void CommitData ()
	{
		if(mData!=null)
		{	if(mData is RankingValue)
			{
				RankingValue data=mData as RankingValue;
				mLblName.text=data.Nickname;
				num.text=data.Num.ToString();
				// Ranks above 3 show a plain number on the shared title4 background. Ranks 1 to 3
				// show a colored number on title1 to title3, and only rank 1 gets the sign sprite.
				if(data.Order>3)
				{
					mSprRank.gameObject.SetActive(false);
					rankTop3.gameObject.SetActive(false);
					rank.gameObject.SetActive(true);
					rank.text=data.Order.ToString();
					mSprNumBack.spriteName="title4";
				}
				else
				{
					mSprRank.gameObject.SetActive(true);
					rankTop3.gameObject.SetActive(true);
					rank.gameObject.SetActive(false);
					mSprRank.spriteName=data.Order==1?"sign":string.Empty;
					// E.g. Order 2 gives "[ff8208]2[-]".
					rankTop3.text=strColor[data.Order]+data.Order.ToString()+"[-]";
					mSprNumBack.spriteName="title"+data.Order;
				}
				// The player's own row is matched by nickname here, while the family branch
				// matches by family id.
				if(data.Nickname==GlobalModel.GetUser().nickname)
				{
					mSprBack.spriteName="panel33";
				}
				else
				{
					mSprBack.spriteName="panel31";
				}
				// Both branches set the active state of all four toggled widgets, so a reused row
				// that switches data type shows no leftover widgets.
				mFamilyEM.SetData(data.Huid,data.Family_name);
				mFamilyEM.gameObject.SetActive(true);
				mLblName.gameObject.SetActive(true);
				mFamilyEM2.gameObject.SetActive(false);
				mLblFamilyLevel.gameObject.SetActive(false);
			}
			else if(mData is RankingTempleValue)
			{
				RankingTempleValue data=mData as RankingTempleValue;
				num.text=data.Num.ToString();
				if(data.Order>3)
				{
					mSprRank.gameObject.SetActive(false);
					rankTop3.gameObject.SetActive(false);
					rank.gameObject.SetActive(true);
					rank.text=data.Order.ToString();
					mSprNumBack.spriteName="title4";
				}
				else
				{
					mSprRank.gameObject.SetActive(true);
					rankTop3.gameObject.SetActive(true);
					rank.gameObject.SetActive(false);
					mSprRank.spriteName=data.Order==1?"sign":string.Empty;
					rankTop3.text=strColor[data.Order]+data.Order.ToString()+"[-]";
					mSprNumBack.spriteName="title"+data.Order;
				}
				if(data.Family_id==GlobalModel.GetUser().family_id)
				{
					mSprBack.spriteName="panel33";
				}
				else
				{
					mSprBack.spriteName="panel31";
				}
				mFamilyEM2.SetData(data.Huid,data.Family_name);
				mFamilyEM.gameObject.SetActive(false);
				mLblName.gameObject.SetActive(false);
				mFamilyEM2.gameObject.SetActive(true);
				mLblFamilyLevel.gameObject.SetActive(true);
			}
		}
	}
}
