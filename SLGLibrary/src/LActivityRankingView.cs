/*
 * Shows a ranking activity. Start localizes the ranking and reward headers, registers a one-shot
 * handler and requests rankings for the main script's tab id. The reply sets the tips text from
 * the open time and the tab description. It then lists each '|'-separated entry with its 1-based
 * rank appended.
 */
namespace SLGLibrary
{	
	class LActivityRankingView : LActivityCommonView
	{
		private ActivityRankingView mMain;
		private UILabel LblRanking;
		private UILabel LblReward;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			// mMain must be set here, before Start reads its tab id.
			mMain = mScript as ActivityRankingView;
		}

		protected override void Start()
		{
			base.Start();
			LblRanking = UnityHelper.GetLabel(this.transform, "Ranking");
			LblRanking.text = XmlModel.GetLanguage("activity_ranking");
			LblReward = UnityHelper.GetLabel(this.transform, "Reward");
			LblReward.text = XmlModel.GetLanguage("activity_reward");
			mList.ItemRenderer = LoadItem("ActivityRankingItemRenderer");
			mList.DataProvider = null;
			mModel.AddOnceObserver("GetRanking", UpdateData);
			mModel.RequestGetRanking(mMain.tabData.id);
		}

		protected override void OnDestroy()
		{
			if (mModel != null)
			{
				mModel.RemoveOnceObserver("GetRanking");
			}
		}

		private void UpdateData(object data)
		{
			mListCollection = new ListCollection();
			PresultActiveDescValue activity = (data as PresultActiveDescValue);
			mLbTips.text = activity.open_time + "\n" + mMain.tabData.desc;			
			string[] parts = activity.activedesc.Split('|');
			for(int i=0;i<parts.Length;i++)
			{
				// "x|y|z" yields the rows "x_1", "y_2" and "z_3", so the row order gives the rank.
				mListCollection.Add(parts[i]+"_"+(i+1));
			}
			mList.DataProvider = mListCollection;
			mList.InvalidAnimateNow(1);
		}
	}
}
