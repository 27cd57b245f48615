/*
 * Continuous-pay activity page. Start asks the model to open the view, and the reply becomes one
 * row per award. A click claims the clicked row's day, and the claim reply marks that row as taken
 * and shows its reward.
 */
namespace SLGLibrary
{
	internal class LActivityContinuePayView : LActivityCommonView
	{
		private ContinuePayRewardListData mCurGetValue;

		protected override void InitLSharp (object data)
		{
			base.InitLSharp (data);
		}
		
		protected override void Start ()
		{
			base.Start ();
			mList.ItemRenderer = LoadItem ("ActivityCommonItemRenderer");

			mModel.AddObserver ("ContinuePay", OpenContinuePayCallBack);
			mModel.AddObserver ("GetContinuePayReward", GetAwardCallBack);
			mModel.RequstOpenContinuePay ();
		}
		
		protected override void OnDestroy ()
		{
			if (mModel != null)
			{
				mModel.RemoveObserver ("ContinuePay", OpenContinuePayCallBack);
				mModel.RemoveObserver ("GetContinuePayReward", GetAwardCallBack);
			}
			base.OnDestroy ();
		}
		
		private void OpenContinuePayCallBack (object data)
		{
			mListCollection = new ListCollection ();
			ContinuePayListValue value = data as ContinuePayListValue;
			
			// With no award array the list keeps whatever it already had, but the time text is
			// still set.
			if (value.award != null)
			{
				for (int i = 0; i < value.award.Length; i++)
				{
					ContinuePayRewardListData listData = new ContinuePayRewardListData ();
					listData.value = value.award [i];
					// Every row carries the same daynum from the reply, next to its own award.
					listData.day = value.daynum;
					mListCollection.Add (listData);
				}
				mList.DataProvider = mListCollection;
			}
			
			mLbTips.text = value.time_str;
		}
		
		protected override void OnClickButton (string type, object data)
		{
			ContinuePayRewardListData value = data as ContinuePayRewardListData;
			mCurGetValue = value;
			// The request uses the award's own day, not the row's daynum.
			mModel.GetContinuePayAward (value.value.day);
		}
		
		private void GetAwardCallBack (object data)
		{
			// This is null until a row has been clicked, so a reply that arrives before any click
			// does nothing.
			if (mCurGetValue != null)
			{
				mCurGetValue.value.has = 2;
				mList.DataProvider.UpdateItem (mCurGetValue);
				RewardPopup.Show (mCurGetValue.value.reward, XmlModel.GetLanguage ("com_getreward"));
				TavernHolyWaterController.UpdataCrystalNum (mCurGetValue.value.reward);
			}
		}
	}
}
