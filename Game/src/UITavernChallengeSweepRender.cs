/*
 * Renders one row of a sweep result. Rows with index 10000 or more show only the finished label;
 * other rows show a title with the round number and the reward items. The row has a fixed 450 by
 * 165 size, and its background shows on odd rows only, which gives alternating stripes.
 */
using UnityEngine;

public class UITavernChallengeSweepRender : UIActualSizeItemRenderer
{
	private GameObject goNormal;
	private UISprite mSprBack;
	private UILabel mLblTitle;
	private UILabel mLblEnd;
	private UIListContent mList;

	protected override void Start ()
	{
		mActualWidth = 450;
		mActualHeight = 165;

		goNormal = UnityHelper.GetObject(transform, "Normal");
		mSprBack = UnityHelper.GetSprite(transform, "BackGround");
		mLblTitle = UnityHelper.GetLabel(transform, "Normal/Title");
		mLblEnd = UnityHelper.GetLabel(transform, "End");
		mLblEnd.text = XmlModel.GetLanguage("expedition_sweepFinish");
		
		mList = UnityHelper.Get<UIListContent>(transform, "Normal/ListAward/List");
		mList.DataProvider = new ListCollection();
		mList.ItemRenderer = AssetManager.LoadAtControls("ItemItemRender");

		base.Start();
	}

	protected override void CommitData()
	{
		if(mData != null)
		{
			// CommitData can arrive before Start, so Start is run first to find the child widgets
			// used below.
			if(!mIsStart)
				Start();
			
			TavernChallengeRewardValue reward = mData as TavernChallengeRewardValue;
			if(reward.index%2 == 0)
			{
				mSprBack.gameObject.SetActive(false);
			}
			else
			{
				mSprBack.gameObject.SetActive(true);
			}
			
			if(reward.index >= 10000)
			{
				goNormal.SetActive(false);
				mLblEnd.gameObject.SetActive(true);
			}
			else
			{
				goNormal.SetActive(true);
				mLblEnd.gameObject.SetActive(false);
				mLblTitle.text = string.Format(XmlModel.GetLanguage("expedition_sweepTimes"), reward.index);
				
				mList.DataProvider.Clear();
				// Missing or empty rewards leave the list empty.
				if(reward.rewards != null && reward.rewards.listvo != null && reward.rewards.listvo.Length > 0)
				{
					for(int j=0;j<reward.rewards.listvo.Length;j++)
					{
						mList.DataProvider.Add(reward.rewards.listvo[j]);
					}
				}
			}
		}
	}
}
