/*
 * Shows a family ranking activity. On start it localizes its labels, sets the list renderer,
 * registers a one-shot handler for the ranking reply and requests rankings for the tab id held by
 * the main script. The reply fills the tips label and turns each '|'-separated description entry
 * into a ranked list row.
 */
namespace SLGLibrary
{
	class LActivityFamilyRankingView : LActivityCommonView
	{
		private ActivityFamilyRankingView mMain;
		private UILabel LblRanking;
		private UILabel LblFamilyRewadr;
		private UILabel LblPersonalRewadr;

		protected override void InitLSharp(object data)
		{
			base.InitLSharp(data);
			// Start and UpdateData read the tab id and description from this cast script, so mMain
			// must be set here before Start requests the ranking.
			mMain = mScript as ActivityFamilyRankingView;
		}
		
		protected override void Start()
		{
			base.Start();
			LblRanking = UnityHelper.GetLabel(this.transform, "Ranking");
			LblRanking.text = XmlModel.GetLanguage("activity_ranking");
			mList.ItemRenderer = LoadItem("ActivityFamilyRankingItemRenderer");
			mList.DataProvider = null;

			LblFamilyRewadr = UnityHelper.GetLabel(this.transform, "LabelFamilyReward");
			LblFamilyRewadr.text = XmlModel.GetLanguage("activity_family_reward");

			LblPersonalRewadr = UnityHelper.GetLabel(this.transform, "LabelPersonalReward");
			LblPersonalRewadr.text = XmlModel.GetLanguage("activity_personal_reward");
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
			for (int i = 0; i < parts.Length; i++)
			{
				// Appends the 1-based rank to each entry, so "a|b" becomes the rows "a_1" and
				// "b_2".
				mListCollection.Add(parts[i] + "_" + (i + 1));
			}
			mList.DataProvider = mListCollection;
			mList.InvalidAnimateNow(1);
		}
	}
}
