/*
 * Cumulative-spend activity page. Start requests the view, and the reply becomes one row per
 * award, each tagged with activityNum 2 and the reply's gold. A click requests the clicked tier by
 * its gold value, and the award reply marks that row as taken.
 */
namespace SLGLibrary
{
	internal class LActivityCumulativeBuyView : LActivityCommonView
	{
		private PayAccActivityListData mCurGetValue;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();

			mList.ItemRenderer = LoadItem ("ActivityCommonItemRenderer");

			mModel.AddObserver ("GetCumulativeCostAwardCallBack", OpenAccPayCallBack);
			mModel.AddObserver ("GetCumulativeCostAward", GetAwardCallBack);
			mModel.RequestOpenPayAccView();
		}
		
		protected override void OnDestroy ()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver ("GetCumulativeCostAwardCallBack", OpenAccPayCallBack);
				mModel.RemoveObserver ("GetCumulativeCostAward", GetAwardCallBack);
			}
			base.OnDestroy ();
		}
		
		private void OpenAccPayCallBack (object data)
		{
			mListCollection = new ListCollection ();
			PayAccActivityListValue value = data as PayAccActivityListValue;
			
			// A null award array leaves the list's data provider unset, though the time text is
			// still written.
			if (value.award != null)
			{
				for (int i = 0; i < value.award.Length; i++)
				{
					PayAccActivityListData listData = new PayAccActivityListData ();
					listData.value = value.award [i];
					// This view tags its rows with 2, where the cumulative-pay view uses 1.
					listData.activityNum = 2;
					listData.gold = value.gold;
					mListCollection.Add (listData);
				}
				mList.DataProvider = mListCollection;
			}
			
			mLbTips.text = value.time_str;
		}
		
		protected override void OnClickButton (string type, object data)
		{
			PayAccActivityListData value = data as PayAccActivityListData;

			mModel.RequstGetHasAcc(value.value.gold);
			// Stored after the request is sent. The award reply reads it to know which row to
			// update.
			mCurGetValue = value;
		}
		
		private void GetAwardCallBack (object data)
		{
			if (mCurGetValue != null)
			{
				mCurGetValue.value.has = 2;
				
				// Updates the collection directly; after a successful open reply this collection
				// is the list's data provider.
				mListCollection.UpdateItem (mCurGetValue);
				
				RewardPopup.Show (mCurGetValue.value.reward, XmlModel.GetLanguage ("com_getreward"));
				TavernHolyWaterController.UpdataCrystalNum (mCurGetValue.value.reward);
			}
		}
	}
}
