/*
 * Cumulative-payment activity page. OpenAccPayRewardView requests the data, and OpenAccPayCallBack
 * turns each award into a row with activityNum 1 and the reply's gold. Clicking a row requests
 * that tier by its gold value. GetAwardCallBack then marks the remembered row as taken, redraws it
 * and shows its reward.
 */
namespace SLGLibrary
{
	internal class LActivityCumulativePayView : LActivityCommonView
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

			mModel.AddObserver ("CumulativePayCallBack", OpenAccPayCallBack);
			mModel.AddObserver ("GetCumulativePayAwardCallBack", GetAwardCallBack);
			// Observers are registered before the request so that its reply reaches
			// OpenAccPayCallBack.
			mModel.OpenAccPayRewardView ();
		}
		
		protected override void OnDestroy ()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver ("CumulativePayCallBack", OpenAccPayCallBack);
				mModel.RemoveObserver ("GetCumulativePayAwardCallBack", GetAwardCallBack);
			}
			base.OnDestroy ();
		}

		private void OpenAccPayCallBack (object data)
		{
			mListCollection = new ListCollection ();
			PayAccActivityListValue value = data as PayAccActivityListValue;
			
			if (value.award != null)
			{
				for (int i = 0; i < value.award.Length; i++)
				{
					PayAccActivityListData listData = new PayAccActivityListData ();
					listData.value = value.award [i];
					listData.activityNum = 1;
					// Every row gets the reply-level gold; the award's own gold is the value that
					// a click sends.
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
			mModel.RequestAccPayReward (value.value.gold);
			mCurGetValue = value;
		}

		private void GetAwardCallBack (object data)
		{
			if (mCurGetValue != null)
			{
				// The row is changed before UpdateItem so that the redraw shows the new has value.
				// The crystal count is then updated from the same reward.
				mCurGetValue.value.has=2;

				mListCollection.UpdateItem (mCurGetValue);

				RewardPopup.Show (mCurGetValue.value.reward, XmlModel.GetLanguage ("com_getreward"));
				TavernHolyWaterController.UpdataCrystalNum (mCurGetValue.value.reward);
			}
		}
	}
}
